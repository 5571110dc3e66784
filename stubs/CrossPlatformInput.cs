// Stand-in for Unity's Standard Assets cross-platform input: a plain replacement with only the members this
// project calls. Virtual buttons are registered by name; nothing presses them here.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
    public static class CrossPlatformInputManager {
        static readonly Dictionary<string, bool> buttons = new();

        public static bool ButtonExists(string name) => buttons.ContainsKey(name);

        public static bool GetButton(string name) {
            buttons.TryAdd(name, false);
            return buttons[name];
        }
    }
}
