/*
 * Rewrites the IL of the main menu's control-drawing method, deleting the instructions from the
 * "Tutorial" string load up to the "NewColony" load and passing the rest through.
 */
using HarmonyLib;
using RimWorld;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace Obrevex.NoTutorialButton.Source.Patches
{
    [HarmonyPatch(typeof(MainMenuDrawer), nameof(MainMenuDrawer.DoMainMenuControls))]
    public class MainMenuDrawer_DoMainMenuControls
    {
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var step = 0;

            foreach (var instruction in instructions)
            {
                switch (step)
                {
                    case 0:
                        // This load is dropped; if no "Tutorial" string appears, step stays 0 and
                        // the method is emitted unchanged.
                        if (instruction.opcode == OpCodes.Ldstr && instruction.operand.ToString() == "Tutorial")
                            step = 1;
                        else
                            yield return instruction;
                        break;

                    // In step 1, any instruction other than this load matches no case and is never
                    // yielded, which is how the span is removed.
                    case 1 when instruction.opcode == OpCodes.Ldstr && instruction.operand.ToString() == "NewColony":
                        yield return new CodeInstruction(OpCodes.Ldloc_2);
                        yield return instruction;
                        step = 2;
                        break;

                    case 2:
                        yield return instruction;
                        break;
                }
            }
        }
    }
}
