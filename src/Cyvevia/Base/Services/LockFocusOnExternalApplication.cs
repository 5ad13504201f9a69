using System.Runtime.InteropServices;

namespace Cyvevia.Base.Services
{
    /// <summary>
    /// Lets an outside program that this one starts (Word, Excel) bring its window to the front.
    /// </summary>
    public static class LockFocusOnExternalApplication
    {
        private const int AnyProcess = -1;

        public static void AllowSetForegroundWindow()
        {
            AllowSetForegroundWindow(AnyProcess);
        }

        [DllImport("user32.dll")]
        private static extern bool AllowSetForegroundWindow(int processId);
    }
}
