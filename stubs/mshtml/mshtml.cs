// Stand-in for the MSHTML interop assembly (the Internet Explorer document object model that the
// WPF WebBrowser's Document is). It holds only the three interfaces and the members
// 001_ActionCenter's DocumentViewer calls to highlight search hits. They are dispatch interfaces
// with MSHTML's interface ids and DISPIDs, so on Windows the calls reach the browser's document
// through IDispatch; nothing here implements them.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        [DispId(1004)]
        object body { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    [ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLBodyElement
    {
        [DispId(2013)]
        IHTMLTxtRange createTextRange();
    }

    [ComImport, Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTxtRange
    {
        [DispId(1003)]
        string htmlText { get; }

        [DispId(1026)]
        void pasteHTML(string html);

        [DispId(1019)]
        bool findText(string String, int count, int Flags);
    }
}
