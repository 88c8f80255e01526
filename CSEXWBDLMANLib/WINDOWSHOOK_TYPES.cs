/*
 * Hook kinds passed as lHookType to IcsDLMan.SetupWindowsHook and HookProcNCode, numbered 0
 * through 11.
 */
namespace CSEXWBDLMANLib
{
    public enum WINDOWSHOOK_TYPES
    {
        WHT_CALLWNDPROC = 0,
        WHT_CBT = 1,
        WHT_GETMESSAGE = 2,
        WHT_KEYBOARD = 3,
        WHT_MOUSE = 4,
        WHT_MSGFILTER = 5,
        WHT_KEYBOARD_LL = 6,
        WHT_MOUSE_LL = 7,
        WHT_FOREGROUNDIDLE = 8,
        WHT_CALLWNDPROCRET = 9,
        WHT_SYSMSGFILTER = 10,
        WHT_SHELL = 11,
    }
}
