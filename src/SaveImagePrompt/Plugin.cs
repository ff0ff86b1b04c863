/*
 * Makes camera photo export ask first: while enabled, each export shows a grabbable YES/No dialog
 * in userspace and saves only after YES. A transpiler rewrites CameraMediaMetadataBase.Export so
 * that its RunExport call goes to Proxy instead. Proxy builds the dialog and returns a task that
 * completes once the user answers and any export has finished. The Enabled setting is read on
 * every call, so turning it off lets exports skip the prompt.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.NET.Common;
using BepInExResoniteShim;
using FrooxEngine;
using FrooxEngine.UIX;
using HarmonyLib;
using Elements.Core;
using System.Threading.Tasks;

namespace SaveImagePrompt
{
    [ResonitePlugin(PluginMetadata.GUID, PluginMetadata.NAME, PluginMetadata.VERSION, PluginMetadata.AUTHORS, PluginMetadata.REPOSITORY_URL)]
    [BepInDependency("ResoniteModding.BepInExResoniteShim")]
    public class Plugin : BasePlugin
    {
        /// <summary>
        /// Hides the base logger so that static patch code can reach it; it is set in Load before
        /// patching.
        /// </summary>
        internal new static ManualLogSource Log;
        internal static ConfigEntry<bool> Enabled;

        public override void Load()
        {
            Log = base.Log;

            // Defaults to true, so the prompt is active until it is turned off in config.
            Enabled = Config.Bind("General", "Enabled", true, "Should the mod be enabled?");

            HarmonyInstance.PatchAll();
        }

        [HarmonyPatch(typeof(CameraMediaMetadataBase), "Export")]
        class SaveImagePromptPatch
        {
            /// <summary>
            /// This static signature matches the stack of the instance call it replaces: the worker
            /// is the former implicit this, followed by autoSave. It therefore consumes the same
            /// values and leaves a Task.
            /// </summary>
            public static Task Proxy(CameraMediaMetadataBase worker, bool autoSave)
            {
                if (!Enabled.Value)
                    return worker.RunExport(autoSave);

                // Export task completed when user was done interacting and image saved
                var tcs = new TaskCompletionSource<bool>();
                // Create dialog box
                Userspace.UserspaceWorld.RunSynchronously(() =>
                {
                    var dialog = Userspace.UserspaceWorld.AddSlot("SaveImagePromptDialog");

                    // Any close other than YES, including No, resolves the task with false so the
                    // export is skipped. The IsCompleted check keeps this from overriding a true
                    // result already set by YES.
                    dialog.OnPrepareDestroy += s =>
                    {
                        if (!tcs.Task.IsCompleted)
                            tcs.TrySetResult(false);
                    };

                    var ui = new UIBuilder(dialog, 400, 200, 0.0005f);
                    RadiantUI_Constants.SetupEditorStyle(ui);
                    ui.VerticalLayout(4f);
                    ui.Text("Automatically Save Images?");
                    ui.HorizontalLayout(4f);

                    ui.Button("YES").LocalPressed += (button, eventData) =>
                    {
                        // The result is set before Destroy, so OnPrepareDestroy finds the task
                        // already completed.
                        tcs.SetResult(true);
                        dialog.Destroy();
                    };

                    ui.Button("No").LocalPressed += (button, eventData) =>
                    {
                        dialog.Destroy();
                    };

                    dialog.AttachComponent<Grabbable>();
                    dialog.PositionInFrontOfUser(float3.Backward);
                }, false);

                // Wait for the result in background thread. Once it's true, resume regular export
                // thread. Otherwise just return
                return Task.Run(async () =>
                {
                    // The export runs only after YES, and the returned task waits for it to
                    // finish; on false it completes at once.
                    if (await tcs.Task)
                        await worker.RunExport(autoSave);
                });
            }

            public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> codes)
            {
                bool found = false;
                // Picks the non-generic RunExport overload, which is the one each instruction is
                // compared against.
                var lookFor = AccessTools.FirstMethod(typeof(CameraMediaMetadataBase), mi => mi.Name == "RunExport" && !mi.IsGenericMethod);
                foreach (var item in codes)
                {
                    if (item.Calls(lookFor))
                    {
                        found = true;
                        yield return new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(SaveImagePromptPatch), nameof(Proxy)));
                    }
                    else
                    {
                        yield return item;
                    }
                }
                // When nothing matched, the method body passes through unchanged and exports run
                // without a prompt.
                if (!found)
                {
                    Plugin.Log.LogError("Failed to apply patch on CameraMediaMetadataBase.Export");
                }
            }
        }
    }
}
