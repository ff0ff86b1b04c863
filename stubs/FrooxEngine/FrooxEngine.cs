// Stand-in for the engine: what the plug-in calls, plus Press and ExportCount for the hosts' part. With no user
// or update loop, a world runs actions at once, placing does nothing, and a slot keeps its UI text as strings.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Elements.Core;
using FrooxEngine.UIX;

namespace Elements.Core
{
    public struct float3
    {
        public static readonly float3 Backward;
    }
}

namespace FrooxEngine
{
    public class CameraMediaMetadataBase
    {
        public int ExportCount { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Export(bool autoSave) => RunExport(autoSave);

        public Task RunExport(bool autoSave)
        {
            ExportCount++;
            return Task.CompletedTask;
        }
    }

    public static class Userspace
    {
        public static readonly World UserspaceWorld = new();
    }

    public class World
    {
        public readonly List<Slot> Slots = new();

        public void RunSynchronously(Action action, bool immediatelyIfPossible) => action();

        public Slot AddSlot(string name)
        {
            var slot = new Slot(this, name);
            Slots.Add(slot);
            return slot;
        }
    }

    public class Slot(World world, string name)
    {
        public readonly string Name = name;
        public readonly List<object> Components = new();
        public event Action<Slot> OnPrepareDestroy;

        public void Destroy()
        {
            OnPrepareDestroy?.Invoke(this);
            world.Slots.Remove(this);
        }

        public T AttachComponent<T>() where T : new()
        {
            var component = new T();
            Components.Add(component);
            return component;
        }

        public void PositionInFrontOfUser(float3 facing) { }
    }

    public class Grabbable { }

    public static class RadiantUI_Constants
    {
        public static void SetupEditorStyle(UIBuilder ui) { }
    }
}

namespace FrooxEngine.UIX
{
    public class UIBuilder
    {
        private readonly Slot _root;

        public UIBuilder(Slot root, float width, float height, float scale) => _root = root;

        public void VerticalLayout(float spacing) { }
        public void HorizontalLayout(float spacing) { }

        /// <summary>
        /// Text stores the bare string on the root slot and returns nothing, whereas the real
        /// UIBuilder.Text attaches a Text component and returns it.
        /// </summary>
        public void Text(string content) => _root.Components.Add(content);

        public Button Button(string label)
        {
            var button = _root.AttachComponent<Button>();
            button.Label = label;
            return button;
        }
    }

    public class Button
    {
        public string Label;
        public event Action<Button, object> LocalPressed;

        public void Press() => LocalPressed?.Invoke(this, null);
    }
}
