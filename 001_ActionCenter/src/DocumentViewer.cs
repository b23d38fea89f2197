/*
 * Shows a help manual stored in a zip file in the application's folder, inside a WPF page with a
 * contents tree, an embedded browser and a full-text search list. On first load it parses the
 * table of contents (toc.hhc) into the tree, maps each topic path to its tree node in pathToNode,
 * and opens the first topic. Navigate pulls a topic's HTML out of the zip, inlines its stylesheet,
 * script and images, and hands the string to the browser, recording history unless moving back or
 * forward. Browser link clicks are intercepted and either routed back through Navigate or opened
 * externally. Search loads an index and stemming table from the same zip on first use, and two 250
 * ms timers debounce typing and result selection.
 */
using Ionic.Zip;
using mshtml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace ActionCenter
{
  /// <summary>
  /// Interaction logic for DocumentViewer.xaml
  /// </summary>
  public partial class DocumentViewer : Page 
  { 
    #region Methods
    /// <summary>
    /// Sets up the debounce timers, reads the screen DPI from non-public SystemParameters
    /// properties by reflection, and picks bitmap resources whose keys end in a DPI bucket. For
    /// example dpiX 130 gives Folder-120 and Page-120 for tree icons, but Left-96 and Right-96 for
    /// the arrow buttons.
    /// </summary>
    public DocumentViewer()
    {
      this.InitializeComponent();

      // Each keystroke restarts this timer (textBoxSearch_TextChanged), so the search runs only
      // after a 250 ms pause in typing.
      this.searchTimer.Interval = new TimeSpan( 0, 0, 0, 0, 250 );
      this.searchTimer.Tick += new EventHandler( searchTimer_Tick );

      this.topicsTimer.Interval = new TimeSpan( 0, 0, 0, 0, 250 );
      this.topicsTimer.Tick += new EventHandler( topicsTimer_Tick );

      var property = typeof( SystemParameters ).GetProperty( "DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static );

      //
      // .NET 3.0 uses DpiX whereas .NET 4.0 uses Dpi
      //
       
      if ( property == null )
        property = typeof( SystemParameters ).GetProperty( "Dpi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static );

      int dpiX = (int)property.GetValue( null, null );

      // Falls back to the horizontal property when no "Dpi" property exists.
      var nonPublicProperty = typeof( SystemParameters ).GetProperty( "Dpi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ) ?? property;
      int dpiY = (int) nonPublicProperty.GetValue( null, null );

      int px;

      // Rounds down to the nearest supported bucket: 192, 144, 120 or 96.
      if ( dpiX >= 192 )
        px = 192;
      else if ( dpiX >= 144 )
        px = 144;
      else if ( dpiX >= 120 )
        px = 120;
      else
        px = 96;

      this.folderImage = this.FindResource( string.Format( "Folder-{0}", px ) ) as BitmapImage;
      this.pageImage = this.FindResource( string.Format( "Page-{0}", px ) ) as BitmapImage;

      // The arrow images come in two sizes only, so anything below 192 uses the 96 set.
      if ( dpiX >= 192 )
        px = 192;
      else
        px = 96;

      ( (Image) this.buttonBack.Content ).Source = this.FindResource( string.Format( "Left-{0}", px ) ) as BitmapImage;
      ( (Image) this.buttonForward.Content ).Source = this.FindResource( string.Format( "Right-{0}", px ) ) as BitmapImage;
    }

    /// <summary>
    /// Finds the manual zip, opens it into the zip field that every extract helper relies on,
    /// builds the contents tree and shows its first topic. Any exception is swallowed, leaving the
    /// page empty; a missing zip or an empty toc.hhc also just returns.
    /// </summary>
    private void LoadManual()
    {
      try
      {
        //
        // first extract the manual zip to disk
        //
        string[] zipFiles = Directory.GetFiles( Path.GetDirectoryName( Application.ResourceAssembly.Location ), "*.zip", SearchOption.TopDirectoryOnly );

        if ( zipFiles.Length == 0 )
          return;

        // Only the first zip found is used; with several zips, which one that is depends on the
        // order GetFiles returns.
        this.contentZip = zipFiles[ 0 ];

        if ( !File.Exists( this.contentZip ) )
          return;

        //
        // now read the manual
        //
        zip = Ionic.Zip.ZipFile.Read( this.contentZip );

        // table of contents
        string hhc = Extract( "toc.hhc" );

        if ( hhc.Length == 0 )
          return;

        //
        // populate treeview with hhc using ParseHHCTree
        //
        treeView1.BeginInit();

        try
        {
          ParseHHCTree( hhc );
        }
        finally
        {
          treeView1.EndInit();
        }

        // If the contents produced no items, this indexer throws and the outer catch ends loading
        // quietly.
        TreeViewItem item = treeView1.Items[ 0 ] as TreeViewItem;

        if ( item != null )
        {
          string path = item.Tag as string;

          if ( path != null )
            Navigate( path );
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Returns the text of the first zip entry matching path, or an empty string when none matches.
    /// If the path itself matches nothing, it retries with the first pathToNode key containing path
    /// as a substring; for example "p.htm" could pick up the key "x/y/p.htm". Which key wins
    /// depends on the dictionary's enumeration order.
    /// </summary>
    private string Extract( string path )
    {
      var results = zip.SelectEntries( path );

      if ( results.Count == 0 )
      {
        // the current path must have changed to contain another path (e.g. the search hits)
        foreach ( KeyValuePair<string, TreeViewItem> keyValue in this.pathToNode )
        {
          string key = keyValue.Key;

          if ( key.Contains( path ) )
          {
            results = zip.SelectEntries( key );
            break;
          }
        }
      }

      using ( MemoryStream memoryStream = new MemoryStream() )
      {
        if ( results.Count == 0 )
          return string.Empty;

        results.ElementAt( 0 ).Extract( memoryStream );
        memoryStream.Flush();
        // Rewinds after extraction so the reader starts at the first byte rather than at the end
        // of what was written.
        memoryStream.Position = 0;

        using ( StreamReader reader = new StreamReader( memoryStream ) )
        {
          return reader.ReadToEnd();
        }
      }
    }

    /// <summary>
    /// Returns the entry's lines, or null (not an empty array) when the entry is missing, so
    /// callers that loop over the result need the entry to exist.
    /// </summary>
    private string[] ExtractLines( string path )
    {
      var results = zip.SelectEntries( path );

      using ( MemoryStream memoryStream = new MemoryStream() )
      {
        if ( results.Count == 0 )
          return null;

        results.ElementAt( 0 ).Extract( memoryStream );
        memoryStream.Flush();
        memoryStream.Position = 0;

        List<string> lines = new List<string>();
        
        using ( StreamReader reader = new StreamReader( memoryStream ) )
        {
          while ( !reader.EndOfStream )
          {
            string scan = reader.ReadLine();
            lines.Add( scan );
          }
        }
        return lines.ToArray();
      }
    }

    /// <summary>
    /// Returns the image bytes as base64 plus the image size in points. BitmapImage.Width/Height
    /// are in 1/96-inch units, so multiplying by 72/96 converts to points: a 200 x 100 image at 96
    /// dpi gives 150 x 75. If decoding fails the size stays 0 but the base64 is still returned, and
    /// the caller then omits the size style.
    /// </summary>
    private string ExtractBase64AndWidthHeight( string url, out double width, out double height )
    {
      var results = zip.SelectEntries( url );

      using ( MemoryStream memoryStream = new MemoryStream() )
      {
        if ( results.Count == 0 )
        {
          width = 0;
          height = 0;
          return string.Empty;
        }

        results.ElementAt( 0 ).Extract( memoryStream );
        memoryStream.Flush();
        memoryStream.Position = 0;

        // The raw bytes are kept so the base64 reflects the file exactly as stored, independent of
        // how WPF decodes it.
        byte[] bytes = memoryStream.ToArray();

        width = 0;
        height = 0;

        try
        {
          using ( MemoryStream ms = new MemoryStream( bytes ) )
          {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
            // OnLoad makes EndInit read the whole stream at once, so disposing ms right after is
            // fine; Freeze then makes the bitmap read-only.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = null;
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            bitmapImage.Freeze();

            width = bitmapImage.Width * 72 / 96;
            height = bitmapImage.Height * 72 / 96;
          }
        }
        catch
        {
          width = 0;
          height = 0;
        }

        return System.Convert.ToBase64String( bytes );
      }
    }

    /// <summary>
    /// Selects the node for path, expands every ancestor so it is visible, and scrolls it into
    /// view. Setting IsSelected raises treeView1_SelectedItemChanged, which calls Navigate; when
    /// this runs from inside Navigate, the navigating flag makes that nested call return at once.
    /// Unknown paths do nothing.
    /// </summary>
    private void SelectNode( string path )
    {
      if ( this.pathToNode.Keys.Contains( path ) )
      {
        TreeViewItem item = this.pathToNode[ path ];

        if ( item != null )
        {
          item.IsSelected = true;
          TreeViewItem parent = item.Parent as TreeViewItem;

          while ( parent != null )
          {
            parent.IsExpanded = true;
            parent = parent.Parent as TreeViewItem;
          }

          item.BringIntoView();
        }
      }
    }

    /// <summary>
    /// Browser-style history: adding an entry after going back drops the forward entries. For
    /// example history [a,b,c] with historyCurrent 0 removes b and c, then adds d, giving [a,d] and
    /// historyCurrent 1.
    /// </summary>
    private void AddToHistory( string path )
    {
      if ( this.historyCurrent < ( this.history.Count - 1 ) )
        this.history.RemoveRange( this.historyCurrent + 1, this.history.Count - 1 - this.historyCurrent );

      this.history.Add( path );
      this.historyCurrent++;

      this.buttonBack.IsEnabled = this.historyCurrent > 0;
      this.buttonForward.IsEnabled = false;
    }

    /// <summary>
    /// Resolves a link relative to the folder of the current page. Each leading "../" drops one
    /// folder from the current path. For example, current "x/y/p.htm" with "../q.htm" gives
    /// "x/q.htm", and with "q.htm" (a link) gives "x/y/q.htm".
    /// </summary>
    private string AdjustCurrentPath( string url, bool isLink )
    {
      url = url.Replace( '\\', '/' );

      if ( url.StartsWith( "./" ) )
        url = url.Substring( 2 );

      if ( this.currentPath == null )
        return url;

      // Non-link paths without a leading "../" are taken as already rooted at the manual, such as
      // tree Tag values.
      if ( !isLink && !url.StartsWith( "../" ) )
        return url;

      // cp starts as the folder of the current page, or empty when the page is at the root.
      int pos = this.currentPath.LastIndexOf( '/' );
      string cp = ( pos < 0 ) ? string.Empty : this.currentPath.Substring( 0, pos );

      while ( url.StartsWith( "../" ) )
      {
        url = url.Substring( 3 );
        pos = cp.LastIndexOf( '/' );
        cp = ( pos < 0 ) ? string.Empty : cp.Substring( 0, pos );
      }

      // At the root no slash is prepended, so "../q.htm" from "x/p.htm" yields "q.htm".
      if ( cp.Length == 0 )
        return url;

      return cp + "/" + url;
    }

    /// <summary>
    /// Shows a topic: resolves the path, selects its tree node, extracts the HTML, rewrites it so
    /// nothing has to be loaded from outside the string, then hands it to the browser. The
    /// navigating flag blocks re-entry from the selection and browser events this method itself
    /// triggers. URLs starting with "about:" are treated as links relative to the current page.
    /// </summary>
    private void Navigate( string url )
    {
      if ( this.navigating )
        return;

      this.navigating = true;

      try
      {
        bool isLink = url.StartsWith( "about:" );

        if ( isLink )
          url = url.Substring( 6 );

        url = AdjustCurrentPath( url, isLink );

        // Everything from the last '#' is cut off, since zip entries are looked up without the
        // fragment.
        int pos = url.LastIndexOf( '#' );

        if ( pos >= 0 )
        {
          string query = url.Substring( pos );
          url = url.Substring( 0, pos );
        }

        SelectNode( url );

        string html = Extract( url );

        //
        // for IE9 rendering engine for Edit/Find in page functionality
        // 
        int iPos = html.IndexOf( "<HEAD>" );

        if ( iPos < 0 )
          iPos = html.IndexOf( "<head>" );

        if ( iPos >= 0 )
          html = String.Format( "{0}<meta http-equiv=\"X-UA-Compatible\" content=\"IE=10\">{1}", html.Substring( 0, iPos + 6 ), html.Substring( iPos + 6 ) );

        //
        // replace link with css
        //
        iPos = html.IndexOf( "<LINK REL=" );

        if ( iPos < 0 )
          iPos = html.IndexOf( "<link href=" );

        if ( iPos >= 0 )
        {
          if ( this.css == null )
            this.css = Extract( "layout.css" );

          int iPosClose = html.IndexOf( '>', iPos );
          html = String.Format( "{0}<style>\n{1}\n</style>\n{2}", html.Substring( 0, iPos ), this.css, html.Substring( iPosClose + 1 ) );
        }

        //
        // replace script file with main.js
        //
        iPos = html.IndexOf( "<script " );

        if ( iPos >= 0 )
        {
          int iPosClose = html.IndexOf( '>', iPos );
          string scp = html.Substring( iPos, iPosClose - iPos );

          if ( this.script == null )
            this.script = Extract( "main.js" );

          int iPosCloseScript = html.IndexOf( "</script>", iPos );
          html = String.Format( "{0}<script type=\"text/javascript\">\n{1}\n{2}", html.Substring( 0, iPos ), this.script, html.Substring( iPosCloseScript ) );
        }

        //
        // remove target="_blank"
        // 
        while ( true )
        {
          iPos = html.IndexOf( "target=\"_blank\"" );

          if ( iPos < 0 )
            break;

          html = html.Remove( iPos, 15 );
        }

        //
        // substitude references to images into actual images
        //
        int startPos = 0;

        while ( true )
        {
          iPos = html.IndexOf( "<IMG", startPos );

          if ( iPos < 0 )
            iPos = html.IndexOf( "<img", startPos );

          if ( iPos < 0 )
            break;

          int iPosClose = html.IndexOf( '>', iPos );

          // we got an <IMG> from iPos to iPosClose
          int iPosSrc = html.IndexOf( "src=\"", iPos );

          if ( iPosSrc < 0 )
          {
            // An img without any later src is skipped by moving past its "<img" text.
            startPos = iPos + 4;
            continue;
          }

          int iPosSrcClose = html.IndexOf( '"', iPosSrc + 5 );
          string imgurl = html.Substring( iPosSrc + 5, ( iPosSrcClose - iPosSrc - 5 ) );

          // get the image
          int slashPos = imgurl.IndexOf( "images/" );

          if ( slashPos < 0 )
            slashPos = imgurl.IndexOf( "images\\" );

          if ( slashPos >= 0 )
          {
            imgurl = imgurl.Substring( slashPos );
            double width, height;

            string base64Img = ExtractBase64AndWidthHeight( imgurl, out width, out height );
            // The style uses points, so the 200 x 100 example above becomes "width: 150pt; height:
            // 75pt;".
            string preferredDimensions = ( width > 0 ) ? string.Format( " style=\"width: {0}pt; height: {1}pt;\" ", width, height ) : string.Empty;

            // and substitute the image in the html
            html = string.Format( "{0}data:image/png;base64,{1}\"{2}{3}", html.Substring( 0, iPosSrc + 5 ), base64Img, preferredDimensions, html.Substring( iPosSrcClose + 1 ) );
            // Points just past the inserted text: iPosSrc + 5 is where the base64 starts, then its
            // length, 1 for the closing quote, the style, and 1 more.
            startPos = iPosSrc + 5 + base64Img.Length + 1 + preferredDimensions.Length + 1;
          }
          else
          {
            startPos = iPosSrc + 5;
          }
        }

        // Only non-empty pages are recorded and shown; a missing topic leaves the current page and
        // history as they were.
        if ( html != null && html.Length > 0 )
        {
          // Back and forward set navigatingHistory so that revisiting an entry does not append it
          // again.
          if ( !this.navigatingHistory )
            AddToHistory( url );

          this.currentPath = url;
          this.webBrowser1.NavigateToString( html );
        }
      }
      finally
      {
        this.navigating = false;
      }
    }

    /// <summary>
    /// An about:blank request reloads the current page. Other addresses not starting with c:\ or
    /// the listed schemes are treated as manual topics and sent to Navigate; the listed ones are
    /// opened with the system shell, ignoring launch errors. Both cases cancel the browser's own
    /// navigation; a null Uri is left alone.
    /// </summary>
    private void webBrowser1_Navigating( object sender, System.Windows.Navigation.NavigatingCancelEventArgs e )
    {
      if ( e.Uri != null )
      {
        string uri = e.Uri.ToString();

        if ( uri == "about:blank" )
        {
          Navigate( this.currentPath );
          return;
        }

        if ( !uri.StartsWith( "c:\\" ) && !uri.StartsWith( "mailto:" ) && !uri.StartsWith( "http:" ) && !uri.StartsWith( "https:" ) && !uri.StartsWith( "ftp:" ) && !uri.StartsWith( "file:" ) )
        {
          Navigate( uri );
          e.Cancel = true;
        }
        else
        {
          try
          {
            Process.Start( uri );
          }
          catch
          {
          }

          e.Cancel = true;
        }
      }
    }

    /// <summary>
    /// Highlighting has to wait until the new document exists, so topicsTimer_Tick sets
    /// requestHighlightHits and this handler consumes it once.
    /// </summary>
    private void webBrowser1_Navigated( object sender, System.Windows.Navigation.NavigationEventArgs e )
    {
      if ( this.requestHighlightHits )
      {
        this.requestHighlightHits = false;
        HighlightHits();
      }
    }

    /// <summary>
    /// Wraps each occurrence of search in the page body in a span with a light blue background,
    /// looping until findText reports no further match. Does nothing when the document or body is
    /// not an MSHTML document.
    /// </summary>
    private void Highlight( string search )
    {
      if ( this.webBrowser1.Document != null )
      {
        IHTMLDocument2 htmlDocument = this.webBrowser1.Document as IHTMLDocument2;

        if ( htmlDocument != null )
        {
          IHTMLBodyElement bodyElement = htmlDocument.body as IHTMLBodyElement;

          if ( bodyElement != null )
          {
            IHTMLTxtRange txtRange = bodyElement.createTextRange();

            if ( txtRange != null )
            {
              while ( txtRange.findText( search, 1073741823, 0 ) == true )
              {
                txtRange.pasteHTML( string.Format( "<span style=\"background-color: #CEE6FF;\">{0}</span>", txtRange.htmlText ) );
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// For each search term longer than 2 characters, highlights every original word that shares
    /// its stem, then the stem itself.
    /// </summary>
    private void HighlightHits()
    {
      string[] searchWordsList = SplitSearchTerms( this.textBoxSearch.Text );

      foreach ( string rawWord in searchWordsList )
      {
        if ( rawWord.Length > 2 )
        {
          string stemmedWord = Stem( rawWord );
          List<string> matchingWords = ReverseStem( stemmedWord );

          if ( matchingWords != null )
          {
            foreach ( string matchingWord in matchingWords )
            {
              Highlight( matchingWord );
            }
          }

          Highlight( stemmedWord );
        }
      }
    }

    /// <summary>
    /// Builds the contents tree by scanning tags in order. An OBJECT tag containing "text/sitemap"
    /// starts an entry, its param tags set Name and Local, and /OBJECT creates the tree item. UL
    /// makes the last created item the parent of the following entries, and /UL restores the
    /// previous parent from the stack. Tag names are compared case-sensitively: OBJECT and UL in
    /// upper case, param in lower case.
    /// </summary>
    private void ParseHHCTree( string hhc )
    {
      TreeViewItem current = null;
      TreeViewItem last = null;

      Stack<TreeViewItem> branchStack = new Stack<TreeViewItem>();

      int pos = 0;
      string name = null;
      string local = null;
      bool sitemap = false;

      // our hhc file is a well formatted XML file, so we can simply traverse the tags to build our tree
      while ( true )
      {
        int tagBegin = hhc.IndexOf( '<', pos );

        if ( tagBegin < 0 )
          break;

        int tagEnd = hhc.IndexOf( '>', tagBegin );

        if ( tagEnd < 0 )
          break;

        // The tag name ends at the first space or '>', whichever comes first; "<param name=...>"
        // gives "param" and "</UL>" gives "/UL".
        int tagSpace = hhc.IndexOf( ' ', tagBegin );

        if ( tagSpace < 0 )
          tagSpace = tagEnd;
        else if ( tagEnd < tagSpace )
          tagSpace = tagEnd;

        string tag = hhc.Substring( tagBegin + 1, tagSpace - tagBegin - 1 );

        // HTML is not case sensitive, so we can not rely on Value containing "text/sitemap", etc.
        if ( tag == "OBJECT" )
        {
          string objectAttributes = hhc.Substring( tagSpace + 1, tagEnd - tagSpace - 1 );

          if ( objectAttributes.Contains( "text/sitemap" ) )
            sitemap = true;
        }
        else if ( tag == "/OBJECT" )
        {
          if ( sitemap )
          {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;

            Image image = new Image();
            image.Margin = new Thickness( 0, 0, 5, 0 );
            image.Source = this.pageImage;

            TextBlock textBlock = new TextBlock();
            textBlock.Text = name;

            panel.Children.Add( image );
            panel.Children.Add( textBlock );

            last = new TreeViewItem();
            last.Header = panel;
            last.Tag = local;

            if ( local != null )
            {
              // For duplicate Local paths the first node is kept, so SelectNode and Extract's
              // fallback use that one.
              if ( !this.pathToNode.Keys.Contains( local ) )
              {
                try
                {
                  this.pathToNode.Add( local, last );
                }
                catch
                {
                }
              }
            }

            if ( current == null )
              treeView1.Items.Add( last );
            else
            {
              // no child, let's properly display it
              ( (Image) ( (StackPanel) current.Header ).Children[ 0 ] ).Source = this.folderImage;
              current.Items.Add( last );
            }
          }

          sitemap = false;
          name = null;
          local = null;
        }
        else if ( tag == "param" )
        {
          string paramAttrs = hhc.Substring( tagSpace + 1, tagEnd - tagSpace - 1 );
          int valuePos = paramAttrs.IndexOf( "value=\"" ); // case sensitive

          if ( valuePos >= 0 )
          {
            // 7 is the length of value=", so value is the text between that and the next quote.
            int valuePosClose = paramAttrs.IndexOf( '"', valuePos + 7 );
            string value = paramAttrs.Substring( valuePos + 7, valuePosClose - valuePos - 7 );

            // HTML is not case sensitive, so we can not rely on Value containing "text/sitemap", etc.
            
            if ( paramAttrs.Contains( "name=\"Name\"" ) )
              name = value;
            else if ( paramAttrs.Contains( "name=\"Local\"" ) )
              local = value.Replace( '\\', '/' );
          }
        }
        else if ( tag == "UL" )
        {
          // Under the outermost UL, last is still null, so current stays null and entries go to
          // the tree root.
          branchStack.Push( current );
          current = last;
        }
        else if ( tag == "/UL" )
        {
          // An unmatched /UL stops parsing; the items built so far remain.
          if ( branchStack.Count == 0 )
            break;

          current = branchStack.Peek();
          branchStack.Pop();
        }

        pos = tagEnd + 1;
      }
    }

    /// <summary>
    /// Opens the topic stored in the selected item's Tag; items without a path do nothing.
    /// </summary>
    private void treeView1_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
    {
      object selectedItem = e.NewValue;

      if ( selectedItem != null )
      {
        TreeViewItem treeItem = (TreeViewItem) selectedItem;

        if ( treeItem.Tag != null )
        {
          string uri = (string) treeItem.Tag;
          Navigate( uri );
        }
      }
    }

    /// <summary>
    /// Maps a word to its stem through the table from stemming.txt, returning the word unchanged
    /// when it is not listed.
    /// </summary>
    private string Stem( string word )
    {
      if ( this.stemmedWords.Keys.Contains( word ) )
        return this.stemmedWords[ word ];
      else
        return word;
    }

    /// <summary>
    /// Returns every word that stems to stemmedWord, or null when none is listed.
    /// </summary>
    private List<string> ReverseStem( string stemmedWord )
    {
      if ( this.reverseStemmedWords.Keys.Contains( stemmedWord ) )
        return this.reverseStemmedWords[ stemmedWord ];
      else
        return null;
    }

    /// <summary>
    /// AND search: each term longer than 2 characters is lowercased, stemmed and looked up in
    /// index, and every topic number found gets one count. Only topics counted once per term are
    /// returned. For "print preview", a topic listed under both stems reaches 2 and is kept; one
    /// under only "print" is dropped. With no qualifying terms, wordCount is 0 and hits is empty,
    /// so the result is empty.
    /// </summary>
    private string[] Search( string[] searchList )
    {
      LoadIndex();

      Dictionary<int, int> hits = new Dictionary<int, int>();
      int wordCount = 0;

      foreach ( string rawWord in searchList )
      {
        if ( rawWord.Length > 2 )
        {
          wordCount++;

          string word = rawWord.ToLower();

          string stemmedWord = Stem( word );

          if ( this.index.Keys.Contains( stemmedWord ) )
          {
            int[] matches = this.index[ stemmedWord ];

            foreach ( int match in matches )
            {
              if ( hits.Keys.Contains( match ) )
                hits[ match ]++;
              else
                hits[ match ] = 1;
            }
          }
        }
      }

      List<string> results = new List<string>();

      foreach ( KeyValuePair<int, int> kvpHit in hits )
      {
        if ( kvpHit.Value == wordCount ) // hit in all search words -> must include this topic
          results.Add( this.indexFiles[ kvpHit.Key ] );
      }

      return results.ToArray();
    }

    private string[] SplitSearchTerms( string searchText )
    {
      // Consecutive separators produce empty strings; the later length > 2 checks discard them.
      return searchText.Split( new char[] { '\r', '\n', '\t', ' ', ',', ';', '.', '!', '?', ':', '\'', '"', '(', ')', '[', ']', '{', '}', '@', '#', '$', '%', '^', '&', '*', '-', '_', '+', '=', '|', '\\', '/', '<', '>', '\xA0', '‘', '’', '“', '”' } );
    }

    private string[] Search( string searchText )
    {
      string[] searchWordsList = SplitSearchTerms( searchText );
      return Search( searchWordsList );
    }

    /// <summary>
    /// Loads the search data once. index.txt lines are "stem n1 n2 ..." with topic numbers; line i
    /// of indexFiles.txt and titles.txt is topic i's path and title; stemming.txt lines are "word
    /// stem". Any failure clears index and throws a localized error, so a later search tries again.
    /// </summary>
    private void LoadIndex()
    {
      if ( this.index == null )
      {
        try
        {
          this.index = new Dictionary<string, int[]>();

          foreach ( string line in ExtractLines( "index.txt" ) )
          {
            string[] segments = line.Split( new char[] { ' ' } );

            if ( segments.Length > 1 )
            {
              string key = segments[ 0 ];
              int[] values = new int[ segments.Length - 1 ];

              for ( int i = 1; i < segments.Length; i++ )
              {
                values[ i - 1 ] = int.Parse( segments[ i ] );
              }

              index.Add( key, values );
            }
          }

          indexFiles = ExtractLines( "indexFiles.txt" );

          int idx = 0;

          foreach ( string idxFile in indexFiles )
          {
            // A duplicate path in indexFiles.txt makes Add throw, which fails the whole load.
            pathToIndex.Add( idxFile, idx++ );
          }

          titles = ExtractLines( "titles.txt" );

          // stemming
          this.stemmedWords = new Dictionary<string, string>();
          this.reverseStemmedWords = new Dictionary<string, List<string>>();

          foreach ( string stemming in ExtractLines( "stemming.txt" ) )
          {
            string[] scan = stemming.Split( new char[] { ' ' } );

            // Exactly two space-separated tokens are required; anything else aborts loading
            // through the catch below.
            if ( scan.Length == 2 )
            {
              this.stemmedWords.Add( scan[ 0 ], scan[ 1 ] );

              if ( this.reverseStemmedWords.Keys.Contains( scan[ 1 ] ) )
                this.reverseStemmedWords[ scan[ 1 ] ].Add( scan[ 0 ] );
              else
                this.reverseStemmedWords.Add( scan[ 1 ], new List<string>() { scan[ 0 ] } );
            }
            else
            {
              throw new Exception( Properties.Resources.strInvalidStemming );
            }
          }
        }
        catch
        {
          this.index = null;
          this.indexFiles = null;
          this.stemmedWords = null;

          throw new Exception( Properties.Resources.strCouldNotLoadFulltextSearchIndex );
        }
      }
    }

    /// <summary>
    /// Runs the debounced search, turns result paths into titles and fills the list sorted by
    /// title. searchHits keeps the same order as the list box, so a list index is also a searchHits
    /// index; topicsTimer_Tick relies on this.
    /// </summary>
    private void searchTimer_Tick( object sender, EventArgs e )
    {
      this.searchTimer.Stop();

      this.listBoxTopics.Items.Clear();

      string[] files = Search( this.textBoxSearch.Text );

      this.searchHits = new List<SearchHit>();

      foreach ( string fileName in files )
      {
        if ( this.pathToIndex.Keys.Contains( fileName ) )
        {
          int fileIdx = this.pathToIndex[ fileName ];
          string chapter = this.titles[ fileIdx ];

          this.searchHits.Add( new SearchHit( chapter, fileIdx ) );
        }
      }

      this.searchHits.Sort( ( x, y ) => x.topic.CompareTo( y.topic ) );

      this.listBoxTopics.BeginInit();

      try
      {
        foreach ( SearchHit searchHit in this.searchHits )
        {
          this.listBoxTopics.Items.Add( searchHit.topic );
        }
      }
      finally
      {
        this.listBoxTopics.EndInit();
      }
    }

    private void textBoxSearch_TextChanged( object sender, TextChangedEventArgs e )
    {
      this.searchTimer.Stop();
      this.searchTimer.Start();
    }

    /// <summary>
    /// Opens the chosen search result and asks for highlighting once it loads. SelectNode normally
    /// navigates through the tree's selection event; if currentPath has not changed, for example
    /// because the node was already selected or the path is not in the tree, Navigate is called
    /// directly.
    /// </summary>
    private void topicsTimer_Tick( object sender, EventArgs e )
    {
      this.topicsTimer.Stop();

      string priorPath = this.currentPath;

      int selIdx = this.listBoxTopics.SelectedIndex;

      if ( selIdx >= 0 && selIdx < this.searchHits.Count )
      {
        this.requestHighlightHits = true;

        SearchHit hit = this.searchHits[ selIdx ];
        string fileName = this.indexFiles[ hit.fileIndex ];

        SelectNode( fileName );

        if ( priorPath == this.currentPath )
          Navigate( fileName );
      }
    }

    /// <summary>
    /// Restarts the debounce timer so quickly moving through the list opens only the final choice.
    /// </summary>
    private void listBoxTopics_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      if ( this.listBoxTopics.SelectedIndex >= 0 )
      {
        this.topicsTimer.Stop();
        this.topicsTimer.Start();
      }
    }

    /// <summary>
    /// Steps one entry back and reloads it; navigatingHistory stops Navigate from adding it to
    /// history again.
    /// </summary>
    private void buttonBack_Click( object sender, RoutedEventArgs e )
    {
      if ( this.historyCurrent > 0 )
      {
        this.navigatingHistory = true;

        try
        {
          this.historyCurrent--;

          this.buttonBack.IsEnabled = this.historyCurrent > 0;
          this.buttonForward.IsEnabled = this.historyCurrent < ( this.history.Count - 1 );

          Navigate( this.history[ this.historyCurrent ] );
        }
        finally
        {
          this.navigatingHistory = false;
        }
      }
    }

    /// <summary>
    /// Steps one entry forward, mirroring buttonBack_Click.
    /// </summary>
    private void buttonForward_Click( object sender, RoutedEventArgs e )
    {
      if ( this.historyCurrent < ( this.history.Count - 1 ) )
      {
        this.navigatingHistory = true;

        try
        {
          this.historyCurrent++;

          this.buttonBack.IsEnabled = this.historyCurrent > 0;
          this.buttonForward.IsEnabled = this.historyCurrent < ( this.history.Count - 1 );

          Navigate( this.history[ this.historyCurrent ] );
        }
        finally
        {
          this.navigatingHistory = false;
        }
      }
    }

    /// <summary>
    /// Loaded can fire more than once for a page, so the loaded flag makes sure the manual is read
    /// only on the first time.
    /// </summary>
    private void DockPanel_Loaded( object sender, RoutedEventArgs e )
    {
      if ( !this.loaded )
      {
        this.loaded = true;
        LoadManual();
      }
    }
    #endregion

    #region Data
    private bool loaded = false;
    /// <summary>
    /// Guards Navigate against the nested calls it triggers through tree selection and browser
    /// events.
    /// </summary>
    private bool navigating = false;
    private bool navigatingHistory = false;
    private string contentZip;
    private string currentPath;
    private string css;
    private string script;
    private List<string> history = new List<string>();
    /// <summary>
    /// -1 means the history is empty; otherwise it indexes the entry shown.
    /// </summary>
    private int historyCurrent = -1;

    /// <summary>
    /// Filled by ParseHHCTree; used by SelectNode and by Extract's fallback lookup.
    /// </summary>
    private Dictionary<string, TreeViewItem> pathToNode = new Dictionary<string, TreeViewItem>();
    private Dictionary<string, int> pathToIndex = new Dictionary<string, int>();

    private DispatcherTimer searchTimer = new DispatcherTimer();
    private DispatcherTimer topicsTimer = new DispatcherTimer();

    private bool requestHighlightHits = false;
    private ZipFile zip;
    /// <summary>
    /// Null until LoadIndex succeeds; maps a stem to topic numbers that index indexFiles and
    /// titles.
    /// </summary>
    private Dictionary<string, int[]> index;
    private string[] indexFiles;
    private string[] titles;
    private Dictionary<string, string> stemmedWords;
    private Dictionary<string, List<string>> reverseStemmedWords;
    private List<SearchHit> searchHits;
    private BitmapImage folderImage = new BitmapImage();
    private BitmapImage pageImage = new BitmapImage();
    #endregion

  }

  /// <summary>
  /// Pairs a topic title with its position in indexFiles and titles.
  /// </summary>
  struct SearchHit
  {
    #region Methods
    public SearchHit( string a_topic, int a_fileIndex )
    {
      this.topic = a_topic;
      this.fileIndex = a_fileIndex;
    }
    #endregion

    #region Data
    public string topic;
    public int fileIndex;
    #endregion
  }
}
