/*
 * Applies every Harmony patch in this assembly once at game startup, under the identifier
 * "Obrevex.NoTutorialButton".
 */
using HarmonyLib;
using System.Reflection;
using Verse;

namespace Obrevex.NoTutorialButton
{
    [StaticConstructorOnStartup]
    public class RemoveTutorialButton
    {
        static RemoveTutorialButton()
        {
            var harmony = new Harmony("Obrevex.NoTutorialButton");
            harmony.PatchAll(Assembly.GetExecutingAssembly());
        }
    }
}
