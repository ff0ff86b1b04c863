/*
 * Checks the plug-in's patched Export against the stub engine, reading results from the userspace
 * world's slots and the photo's ExportCount. Pressing YES runs the export once, while No or
 * destroying the dialog completes the pending task with nothing exported and removes the dialog.
 * With Enabled off, Export runs at once and no dialog appears. The Transpiler is also called
 * directly to check that it passes unmatched code through and logs the failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;
using FrooxEngine;
using FrooxEngine.UIX;
using HarmonyLib;
using Xunit;

namespace SaveImagePrompt.Tests;

public class PluginTests
{
    /// <summary>
    /// Load runs once for the whole class, so every test shares one patched Export and one
    /// Plugin.Enabled entry.
    /// </summary>
    static PluginTests() => new Plugin().Load();

    /// <summary>
    /// SingleOrDefault gives null when no dialog is open and throws if a dialog left over from an
    /// earlier test sits beside a new one.
    /// </summary>
    static Slot Dialog() => Userspace.UserspaceWorld.Slots.SingleOrDefault(s => s.Name == "SaveImagePromptDialog");

    [Theory]
    [InlineData("YES", 1)]
    [InlineData("No", 0)]
    [InlineData(null, 0)]
    public async Task PromptExportsOnlyOnYes(string label, int exported)
    {
        var photo = new CameraMediaMetadataBase();
        var export = photo.Export(true);

        var dialog = Dialog();
        Assert.Equal("Automatically Save Images?", dialog.Components.OfType<string>().Single());
        var buttons = dialog.Components.OfType<Button>().ToList();
        Assert.Equal(["YES", "No"], buttons.Select(b => b.Label));
        Assert.Contains(dialog.Components, c => c is Grabbable);
        Assert.False(export.IsCompleted);

        // A null label means closing the dialog without answering; the task must still complete,
        // with nothing exported.
        if (label == null)
            dialog.Destroy();
        else
            buttons.Single(b => b.Label == label).Press();
        await export.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(exported, photo.ExportCount);
        Assert.Null(Dialog());
    }

    [Fact]
    public async Task DisabledExportsAtOnceWithoutDialog()
    {
        Plugin.Enabled.Value = false;
        try
        {
            var photo = new CameraMediaMetadataBase();
            await photo.Export(true).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(1, photo.ExportCount);
            Assert.Null(Dialog());
        }
        finally
        {
            Plugin.Enabled.Value = true;
        }
    }

    [Fact]
    public void TranspilerLeavesCodeWithoutRunExportUnchangedAndLogs()
    {
        var transpiler = typeof(Plugin).GetNestedType("SaveImagePromptPatch", BindingFlags.NonPublic).GetMethod("Transpiler");
        List<CodeInstruction> codes = [new(OpCodes.Ldnull), new(OpCodes.Ret)];
        var error = new StringWriter();
        var console = Console.Error;
        Console.SetError(error);
        try
        {
            // Ldnull then Ret holds no RunExport call, so the same list must come back, with the
            // error logged to standard error.
            Assert.Equal(codes, (IEnumerable<CodeInstruction>)transpiler.Invoke(null, [codes]));
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("Failed to apply patch on CameraMediaMetadataBase.Export", error.ToString());
    }
}
