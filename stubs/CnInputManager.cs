// Small replacement for the on-screen joystick asset: each axis answers what the host last set.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// The host's part: where the player holds the stick.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }
}
