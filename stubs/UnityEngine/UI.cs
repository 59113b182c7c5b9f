/*
 * Stands in for the Unity engine's UI controls: the text each holds, the dropdown's options and
 * the toggle's state. The host sets them and calls the scripts' handlers, as their events would.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class InputField : Component
    {
        public string text = "";
    }

    public class Dropdown : Component
    {
        internal readonly List<string> options = new List<string>();

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> options) => this.options.AddRange(options);
    }

    public class Toggle : Component
    {
        public bool isOn = true;
    }
}
