// Loads the plug-in as the loader does, exports one photo as the engine does; the user answers at the console.
using System;
using System.Linq;
using FrooxEngine;
using FrooxEngine.UIX;
using SaveImagePrompt;

new Plugin().Load();
var photo = new CameraMediaMetadataBase();
var export = photo.Export(true);

var dialog = Userspace.UserspaceWorld.Slots.FirstOrDefault();
if (dialog != null)
{
    foreach (var text in dialog.Components.OfType<string>())
        Console.WriteLine(text);
    var buttons = dialog.Components.OfType<Button>().ToList();
    Console.Write(string.Join(" ", buttons.Select(b => $"[{b.Label}]")) + " > ");
    var answer = Console.ReadLine()?.Trim();
    var pressed = buttons.FirstOrDefault(b => b.Label == answer);
    if (pressed != null)
        pressed.Press();
    else
        dialog.Destroy();
}

await export;
Console.WriteLine(photo.ExportCount > 0 ? "Photo saved." : "Photo not saved.");
