namespace Tools
{
  public class Url2LocalFileName
  {
    static string g_BadChars = "<>|/?*\n\r\t\":\\^";

    public static string MakeNameForUrl( string url )
    {
      url = url.Substring(7);

      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      
      foreach ( char c in url )
      {
        if ( g_BadChars.IndexOf(c) >= 0 )
          sb.Append( string.Format("^{0:X2}", (int)c ) );
        else
          sb.Append( c );
      }

      return sb.ToString();
    }

    public static string UnPackFileNameToUrl( string fname )
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      for ( int a = 0; a < fname.Length; a++ )
      {
        if ( fname[a] == '^' )
        {
          a++;
          // A doubled "^" also decodes to a single "^".
          if ( fname[a] == '^')
          {
            sb.Append( fname[a] );
            continue;
          }
          string ccc = "0123456789ABCDEF";
          // Only upper-case hex digits decode, matching the X2 format used when packing.
          int d = ccc.IndexOf(fname[a]) * 16 + ccc.IndexOf( fname[a+1] );
          a++;
          sb.Append( (char)d );
        }
        else
          sb.Append( fname[a] );
      }
      return "http://" + sb.ToString();
    }
  }
}
