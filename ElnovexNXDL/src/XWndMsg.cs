/*
 * Collects integer window-message identifiers under an XWM_ prefix, with values that follow the
 * Win32 WM_ numbering of the same names. It also provides two helpers that split a packed message
 * parameter into its low and high 16-bit words. Source order is not numeric order: XWM_QUIT at
 * 0x0012 is declared after XWM_ENDSESSION at 0x0016. Several names share a value, either as
 * aliases or as FIRST/LAST bounds of a block, so a C# switch can list only one name from each such
 * pair.
 */
using System;

namespace Elnovex.NXDL
{
    public class XWndMsg
    {
        #region USER(PUBLIC) Window Message Identifier Declarations
        /// <summary>Window Null Message</summary>
        public const int XWM_NULL = 0;
        /// <summary>Window(Frame) Creation</summary>
        public const int XWM_CREATE = 0x0001; 
        /// <summary>Window(Frame) Destruction</summary>
        public const int XWM_DESTROY = 0x0002;
        /// <summary>Window(Frame) Move, See also "WM_WINDOWPOSCHANGED"</summary>
        public const int XWM_MOVE = 0x0003;
        /// <summary>Window(Frame) Resizing, See also "WM_WINDOWPOSCHANGED"</summary>
        public const int XWM_SIZE =0x0005;
        /// <summary>Window(Frame) Activate/Deactivate</summary>
        public const int XWM_ACTIVATE = 0x0006;
        /// <summary>Window(Widget) Beginning of Keyboard Input Focus </summary>
        public const int XWM_SETFOCUS = 0x0007;
        /// <summary>Window(Widget) End of Keyboard Input Focus </summary>
        public const int XWM_KILLFOCUS = 0x0008;
        /// <summary>Window(Frame/Widget) Enable/Disable</summary>
        public const int XWM_ENABLE = 0x000A;
        /// <summary>Window(Frame/Widget) Redraw Enable/Disable </summary>
        public const int XWM_SETREDRAW = 0x000B;
        /// <summary>Set Window(Frame/Widget) Text</summary>
        public const int XWM_SETTEXT = 0x000C;
        /// <summary>Get Window(Frame/Widget) Text</summary>
        public const int XWM_GETTEXT = 0x000D;
        /// <summary>Get Window(Frame/Widget) Text Length</summary>
        public const int XWM_GETTEXTLENGTH = 0x000E;
        /// <summary>Window Paint</summary>
        public const int XWM_PAINT = 0x000F;
        /// <summary>Window Close</summary>
        public const int XWM_CLOSE = 0x0010;
        /// <summary>Query-End (Try to Close)</summary>
        public const int XWM_QUERYENDSESSION = 0x0011;
        /// <summary>Query-Open-Icon</summary>
        public const int XWM_QUERYOPEN = 0x0013;
        /// <summary>End-Session (Really to Close)</summary>
        public const int XWM_ENDSESSION = 0x0016;
        /// <summary>Quit</summary>
        public const int XWM_QUIT = 0x0012;
        /// <summary>Erase Window-Background</summary>
        public const int XWM_ERASEBKGND = 0x0014;
        /// <summary>Inform other applications that system color has changed</summary>
        public const int XWM_SYSCOLORCHANGE = 0x0015;
        /// <summary>Windows should hide/show itself, See also "WM_WINDOWPOSCHANGING"</summary>
        public const int XWM_SHOWWINDOW = 0x0018;
        /// <summary>An application has changed a system-wide setting</summary>
        public const int XWM_WININICHANGE = 0x001A;
        /// <summary>
        /// Alias of XWM_WININICHANGE with the same value 0x001A. A comparison against either name
        /// matches both, and a switch may use only one of them.
        /// </summary>
        public const int XWM_SETTINGCHANGE = 0x001A;
        public const int XWM_DEVMODECHANGE = 0x001B;
        /// <summary>Window and Application Activation</summary>
        public const int XWM_ACTIVATEAPP = 0x001C;
        /// <summary>
        /// Values 0x001D to 0x0024 are contiguous. 0x0025 has no name here, so XWM_PAINTICON
        /// follows at 0x0026, and XWM_SPOOLERSTATUS skips 0x0029.
        /// </summary>
        public const int XWM_FONTCHANGE = 0x001D;
        public const int XWM_TIMECHANGE = 0x001E;
        public const int XWM_CANCELMODE = 0x001F;
        public const int XWM_SETCURSOR = 0x0020;
        public const int XWM_MOUSEACTIVATE = 0x0021;
        public const int XWM_CHILDACTIVATE = 0x0022;
        public const int XWM_QUEUESYNC = 0x0023;
        public const int XWM_GETMINMAXINFO = 0x0024;
        public const int XWM_PAINTICON = 0x0026;
        public const int XWM_ICONERASEBKGND = 0x0027;
        public const int XWM_NEXTDLGCTL = 0x0028;
        public const int XWM_SPOOLERSTATUS = 0x002A;
        /// <summary>Sent by control-button to parent window</summary>
        public const int XWM_DRAWITEM = 0x002B;
        public const int XWM_MEASUREITEM = 0x002C;
        public const int XWM_DELETEITEM = 0x002D;
        public const int XWM_VKEYTOITEM = 0x002E;
        public const int XWM_CHARTOITEM = 0x002F;
        public const int XWM_SETFONT = 0x0030;
        public const int XWM_GETFONT = 0x0031;
        public const int XWM_SETHOTKEY = 0x0032;
        public const int XWM_GETHOTKEY = 0x0033;
        public const int XWM_QUERYDRAGICON = 0x0037;
        public const int XWM_COMPAREITEM = 0x0039;
        public const int XWM_GETOBJECT = 0x003D;
        public const int XWM_COMPACTING = 0x0041;
        public const int XWM_COMMNOTIFY = 0x0044;
        public const int XWM_WINDOWPOSCHANGING = 0x0046;
        public const int XWM_WINDOWPOSCHANGED = 0x0047;
        /// <summary>Low-Power Notification</summary>
        public const int XWM_POWER = 0x0048;
        public const int XWM_COPYDATA = 0x004A;
        public const int XWM_CANCELJOURNAL = 0x004B;
        /// <summary>"Control" notify a change to its parent </summary>
        public const int XWM_NOTIFY = 0x004E;
        public const int XWM_INPUTLANGCHANGEREQUEST = 0x0050;
        public const int XWM_INPUTLANGCHANGE = 0x0051;
        public const int XWM_TCARD = 0x0052;
        public const int XWM_HELP = 0x0053;
        public const int XWM_USERCHANGED = 0x0054;
        public const int XWM_NOTIFYFORMAT = 0x0055;
        /// <summary>
        /// The numbering jumps from XWM_NOTIFYFORMAT at 0x0055 to 0x007B, and nothing in between is
        /// named.
        /// </summary>
        public const int XWM_CONTEXTMENU = 0x007B;
        public const int XWM_STYLECHANGING = 0x007C;
        public const int XWM_STYLECHANGED = 0x007D;
        public const int XWM_DISPLAYCHANGE = 0x007E;
        public const int XWM_GETICON = 0x007F;
        public const int XWM_SETICON = 0x0080;
        public const int XWM_NCCREATE = 0x0081;
        public const int XWM_NCDESTROY = 0x0082;
        public const int XWM_NCCALCSIZE = 0x0083;
        public const int XWM_NCHITTEST = 0x0084;
        public const int XWM_NCPAINT = 0x0085;
        public const int XWM_NCACTIVATE = 0x0086;
        public const int XWM_GETDLGCODE = 0x0087;
        public const int XWM_SYNCPAINT = 0x0088;
        /// <summary>
        /// The non-client mouse identifiers are the client ones minus 0x0160, button for button:
        /// XWM_NCLBUTTONDOWN 0x00A1 + 0x0160 = XWM_LBUTTONDOWN 0x0201. 0x00AA is unnamed while its
        /// client counterpart 0x020A is XWM_MOUSEWHEEL, so this mapping holds only for movement and
        /// buttons.
        /// </summary>
        public const int XWM_NCMOUSEMOVE = 0x00A0;
        public const int XWM_NCLBUTTONDOWN = 0x00A1;
        public const int XWM_NCLBUTTONUP = 0x00A2;
        public const int XWM_NCLBUTTONDBLCLK = 0x00A3;
        public const int XWM_NCRBUTTONDOWN = 0x00A4;
        public const int XWM_NCRBUTTONUP = 0x00A5;
        public const int XWM_NCRBUTTONDBLCLK = 0x00A6;
        public const int XWM_NCMBUTTONDOWN = 0x00A7;
        public const int XWM_NCMBUTTONUP = 0x00A8;
        public const int XWM_NCMBUTTONDBLCLK = 0x00A9;
        public const int XWM_NCXBUTTONDOWN = 0x00AB;
        public const int XWM_NCXBUTTONUP = 0x00AC;
        public const int XWM_NCXBUTTONDBLCLK = 0x00AD;
        /// <summary>
        /// XWM_INPUT at 0x00FF is the last identifier below the keyboard block, which XWM_KEYFIRST
        /// opens at 0x0100.
        /// </summary>
        public const int XWM_INPUT = 0x00FF;
        /// <summary>Window Keyboard Events</summary>
        public const int XWM_KEYFIRST = 0x0100;
        /// <summary>Key-Down Message</summary>
        public const int XWM_KEYDOWN = 0x0100;
        /// <summary>Key-Up Message</summary>
        public const int XWM_KEYUP = 0x0101;
        /// <summary>Character Message (Value)</summary>
        public const int XWM_CHAR = 0x0102;
        public const int XWM_DEADCHAR = 0x0103;
        /// <summary>System Key-Down Message</summary>
        public const int XWM_SYSKEYDOWN = 0x0104;
        /// <summary>System Key-Up Message</summary>
        public const int XWM_SYSKEYUP = 0x0105;
        /// <summary>System Character Message</summary>
        public const int XWM_SYSCHAR = 0x0106;
        public const int XWM_SYSDEADCHAR = 0x0107;
        public const int XWM_UNICHAR = 0x0109;
        /// <summary>
        /// This inclusive upper bound equals XWM_UNICHAR. The test msg &gt;= XWM_KEYFIRST
        /// &amp;&amp; msg &lt;= XWM_KEYLAST therefore covers 0x0100 to 0x0109, ten values including
        /// both XWM_KEYDOWN and XWM_UNICHAR; 0x0108 lies inside the range without a name.
        /// </summary>
        public const int XWM_KEYLAST = 0x0109;

        public const int XWM_IME_STARTCOMPOSITION = 0x010D;
        public const int XWM_IME_ENDCOMPOSITION = 0x010E;
        public const int XWM_IME_COMPOSITION = 0x010F;
        /// <summary>
        /// Equals XWM_IME_COMPOSITION and closes the 0x010D to 0x010F group, in the same way
        /// XWM_KEYLAST closes the keyboard group.
        /// </summary>
        public const int XWM_IME_KEYLAST = 0x010F;

        public const int XWM_INITDIALOG = 0x0110;
        public const int XWM_COMMAND = 0x0111;
        public const int XWM_SYSCOMMAND = 0x0112;
        public const int XWM_TIMER = 0x0113;
        public const int XWM_HSCROLL = 0x0114;
        public const int XWM_VSCROLL = 0x0115;
        public const int XWM_INITMENU = 0x0116;
        public const int XWM_INITMENUPOPUP = 0x0117;
        /// <summary>
        /// 0x0118 to 0x011E have no name, so the menu numbers resume here at 0x011F and run without
        /// a gap up to 0x0126.
        /// </summary>
        public const int XWM_MENUSELECT = 0x011F;
        public const int XWM_MENUCHAR = 0x0120;
        public const int XWM_ENTERIDLE = 0x0121;

        public const int XWM_MENURBUTTONUP = 0x0122;
        public const int XWM_MENUDRAG = 0x0123;
        public const int XWM_MENUGETOBJECT = 0x0124;
        public const int XWM_UNINITMENUPOPUP = 0x0125;
        public const int XWM_MENUCOMMAND = 0x0126;

        public const int XWM_CHANGEUISTATE = 0x0127;
        public const int XWM_UPDATEUISTATE = 0x0128;
        public const int XWM_QUERYUISTATE = 0x0129;

        /// <summary>
        /// Seven contiguous values, 0x0132 to 0x0138, so a handler can test this span as a range
        /// instead of listing each name.
        /// </summary>
        public const int XWM_CTLCOLORMSGBOX = 0x0132;
        public const int XWM_CTLCOLOREDIT = 0x0133;
        public const int XWM_CTLCOLORLISTBOX = 0x0134;
        public const int XWM_CTLCOLORBTN = 0x0135;
        public const int XWM_CTLCOLORDLG = 0x0136;
        public const int XWM_CTLCOLORSCROLLBAR = 0x0137;
        public const int XWM_CTLCOLORSTATIC = 0x0138;

        /// <summary>Window Mouse Events</summary>
        public const int XWM_MOUSEFIRST = 0x0200;
        /// <summary>Mouse-Move</summary>
        public const int XWM_MOUSEMOVE = 0x0200;
        /// <summary>Left-Button Key-Down Event</summary>
        public const int XWM_LBUTTONDOWN = 0x0201;
        /// <summary>Left-Button Key-Up Event</summary>
        public const int XWM_LBUTTONUP = 0x0202;
        /// <summary>Left-Button Double Click Event</summary>
        public const int XWM_LBUTTONDBLCLK = 0x0203;
        /// <summary>Right-Button Key-Down Event</summary>
        public const int XWM_RBUTTONDOWN = 0x0204;
        /// <summary>Right-Button Key-Up Event</summary>
        public const int XWM_RBUTTONUP = 0x0205;
        /// <summary>Right-Button Double Click Event</summary>
        public const int XWM_RBUTTONDBLCLK = 0x0206;
        /// <summary>Middle-Button Key-Down Event</summary>
        public const int XWM_MBUTTONDOWN = 0x0207;
        /// <summary>Middle-Button Key-Up Event</summary>
        public const int XWM_MBUTTONUP = 0x0208;
        /// <summary>Middle-Button Double Click Event</summary>
        public const int XWM_MBUTTONDBLCLK = 0x0209;
        public const int XWM_MOUSEWHEEL = 0x020A;
        public const int XWM_XBUTTONDOWN = 0x020B;
        public const int XWM_XBUTTONUP = 0x020C;
        public const int XWM_XBUTTONDBLCLK = 0x020D;
        /// <summary>
        /// This inclusive upper bound equals XWM_XBUTTONDBLCLK. XWM_MOUSEFIRST to XWM_MOUSELAST
        /// spans 0x0200 to 0x020D, fourteen values, and XWM_PARENTNOTIFY at 0x0210 falls outside
        /// it.
        /// </summary>
        public const int XWM_MOUSELAST = 0x020D;
        public const int XWM_PARENTNOTIFY = 0x0210;
        public const int XWM_ENTERMENULOOP = 0x0211;
        public const int XWM_EXITMENULOOP = 0x0212;

        public const int XWM_NEXTMENU = 0x0213;
        public const int XWM_SIZING = 0x0214;
        public const int XWM_CAPTURECHANGED = 0x0215;
        public const int XWM_MOVING = 0x0216;
        public const int XWM_POWERBROADCAST = 0x0218;
        public const int XWM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// The MDI names fill 0x0220 to 0x0229 and resume at 0x0230; 0x022A to 0x022F have no name
        /// in this class.
        /// </summary>
        public const int XWM_MDICREATE = 0x0220;
        public const int XWM_MDIDESTROY = 0x0221;
        public const int XWM_MDIACTIVATE = 0x0222;
        public const int XWM_MDIRESTORE = 0x0223;
        public const int XWM_MDINEXT = 0x0224;
        public const int XWM_MDIMAXIMIZE = 0x0225;
        public const int XWM_MDITILE = 0x0226;
        public const int XWM_MDICASCADE = 0x0227;
        public const int XWM_MDIICONARRANGE = 0x0228;
        public const int XWM_MDIGETACTIVE = 0x0229;

        public const int XWM_MDISETMENU = 0x0230;
        public const int XWM_ENTERSIZEMOVE = 0x0231;
        public const int XWM_EXITSIZEMOVE = 0x0232;
        public const int XWM_DROPFILES = 0x0233;
        public const int XWM_MDIREFRESHMENU = 0x0234;

        /// <summary>
        /// This run is not contiguous: 0x0287 and 0x0289 to 0x028F are skipped, so XWM_IME_KEYDOWN
        /// starts a second run at 0x0290.
        /// </summary>
        public const int XWM_IME_SETCONTEXT = 0x0281;
        public const int XWM_IME_NOTIFY = 0x0282;
        public const int XWM_IME_CONTROL = 0x0283;
        public const int XWM_IME_COMPOSITIONFULL = 0x0284;
        public const int XWM_IME_SELECT = 0x0285;
        public const int XWM_IME_CHAR = 0x0286;
        public const int XWM_IME_REQUEST = 0x0288;
        public const int XWM_IME_KEYDOWN = 0x0290;
        public const int XWM_IME_KEYUP = 0x0291;

        /// <summary>
        /// Declared out of numeric order: the client pair 0x02A1 and 0x02A3 comes before the
        /// non-client pair 0x02A0 and 0x02A2, and the two pairs interleave in value.
        /// </summary>
        public const int XWM_MOUSEHOVER = 0x02A1;
        public const int XWM_MOUSELEAVE = 0x02A3;
        public const int XWM_NCMOUSEHOVER = 0x02A0;
        public const int XWM_NCMOUSELEAVE = 0x02A2;

        public const int XWM_WTSSESSION_CHANGE = 0x02B1;

        /// <summary>
        /// From here on, FIRST/LAST pairs are inclusive bounds of blocks with no named members in
        /// this class; 0x02C0 to 0x02DF spans 0x20 = 32 identifiers.
        /// </summary>
        public const int XWM_TABLET_FIRST = 0x02C0;
        public const int XWM_TABLET_LAST = 0x02DF;

        /// <summary>
        /// 0x0300 to 0x0312 are named without a gap, nineteen values ending at XWM_HOTKEY; 0x0313
        /// to 0x0316 are skipped before XWM_PRINT.
        /// </summary>
        public const int XWM_CUT = 0x0300;
        public const int XWM_COPY = 0x0301;
        public const int XWM_PASTE = 0x0302;
        public const int XWM_CLEAR = 0x0303;

        public const int XWM_UNDO = 0x0304;
        public const int XWM_RENDERFORMAT = 0x0305;
        public const int XWM_RENDERALLFORMATS = 0x0306;
        public const int XWM_DESTROYCLIPBOARD = 0x0307;
        public const int XWM_DRAWCLIPBOARD = 0x0308;
        public const int XWM_PAINTCLIPBOARD = 0x0309;
        public const int XWM_VSCROLLCLIPBOARD = 0x030A;
        public const int XWM_SIZECLIPBOARD = 0x030B;
        public const int XWM_ASKCBFORMATNAME = 0x030C;
        public const int XWM_CHANGECBCHAIN = 0x030D;
        public const int XWM_HSCROLLCLIPBOARD = 0x030E;
        public const int XWM_QUERYNEWPALETTE = 0x030F;
        public const int XWM_PALETTEISCHANGING = 0x0310;
        public const int XWM_PALETTECHANGED = 0x0311;
        public const int XWM_HOTKEY = 0x0312;

        public const int XWM_PRINT = 0x0317;
        public const int XWM_PRINTCLIENT = 0x0318;
        public const int XWM_APPCOMMAND = 0x0319;
        public const int XWM_THEMECHANGED = 0x031A;

        /// <summary>
        /// The handheld, AFX and pen blocks follow each other with no gap: 0x0358 to 0x035F holds 8
        /// values, 0x0360 to 0x037F holds 32, and 0x0380 to 0x038F holds 16.
        /// </summary>
        public const int XWM_HANDHELDFIRST = 0x0358;
        public const int XWM_HANDHELDLAST = 0x035F;

        public const int XWM_AFXFIRST = 0x0360;
        public const int XWM_AFXLAST = 0x037F;

        public const int XWM_PENWINFIRST = 0x0380;
        public const int XWM_PENWINLAST = 0x038F;

        /// <summary>
        /// XWM_APP is declared first but is numerically higher: 0x8000 = 32768, against 0x0400 =
        /// 1024 for XWM_USER. Every other identifier here is below 0x0400, so private numbers
        /// counted up from either base do not meet a named one.
        /// </summary>
        public const int XWM_APP = 0x8000;
        public const int XWM_USER = 0x0400;
        #endregion


        /// <summary>
        /// The UInt16 cast keeps only the low 16 bits, so the result is always 0 to 65535; for
        /// 0x00640032 it returns 0x0032 = 50. A low word of 0xFFFF comes back as 65535, not -1.
        /// </summary>
        public static int GetLowValue(IntPtr value)
        {
            return (UInt16)(value.ToInt64());
        }

        /// <summary>
        /// Shifts right by 16 before the same 16-bit cast, so only bits 16 to 31 survive;
        /// 0x00640032 gives 0x0064 = 100. Bits above 31 of a 64-bit IntPtr are dropped. Going
        /// through ToInt64 lets the call work in both 32- and 64-bit processes.
        /// </summary>
        public static int GetHighValue(IntPtr value)
        {
            return (UInt16)(value.ToInt64() >> 16);
        }

    } // nXDL::XWndMsg{}

}
