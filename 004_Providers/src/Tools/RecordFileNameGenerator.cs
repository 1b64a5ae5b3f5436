/*
 * Builds recording file names from a template in which %alias% placeholders stand for the channel
 * caption, EPG text and parts of the recording time. The constructor fills m_Items with one Base
 * subclass per alias, and Make scans the template, asks the item whose Alias matches each
 * placeholder for its text, and cleans the joined result for use as a path. Items clean their own
 * text through the shared static instance _m, because FixBadCharsForFileName is an instance
 * method. MakeForChannel looks up the current EPG item before calling Make, and GetToolTips runs
 * every item on sample data to show what each alias produces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CrossPlatformCpp;
using NoPCL;
using BaseTypes;

namespace Tools
{
  public class RecordFileNameGenerator
  {
    /// <summary>
    /// Limit on the EPG text length; longer text is cut to this many characters plus "...", so an
    /// item can yield up to 53 characters before trimming.
    /// </summary>
    private const int MAX_EPG_LEN = 50;

    public class EpgParams
    {
      public string Caption = "";
      public string Description = "";
    }

    private class MakeParams
    {
      internal Channel Channel;
      internal DateTime Time;
      internal EpgParams Epg;
    }

    /// <summary>
    /// One placeholder kind: Alias is the lower-case text between the percent signs, and Make turns
    /// the shared parameters into its piece of the name.
    /// </summary>
    private abstract class Base
    {
      internal String Alias = "";
      internal Base(String s) { Alias = s; }
      internal abstract String Make(MakeParams mp);
      internal virtual String GetHint() { return ""; }
    }

    /// <summary>
    /// Its empty Alias matches "%%", so a doubled percent sign in the template yields one literal
    /// "%".
    /// </summary>
    private class Percent : Base
    {
      internal Percent() : base("") { }
      internal override string Make(MakeParams mp) { return "%"; }
      internal override string GetHint() { return "%"; }
    }

    private class Second : Base
    {
      internal Second() : base("second") { }
      internal override string Make(MakeParams mp) { return String.Format("{0:00}", mp.Time.Second); }
      internal override string GetHint() { return "Second"; }
    }

    private class Minute : Base
    {
      internal Minute() : base("minute") { }
      internal override string Make(MakeParams mp) { return String.Format("{0:00}", mp.Time.Minute); }
      internal override string GetHint() { return "Minute"; }
    }

    private class Hour : Base
    {
      internal Hour() : base("hour") { }
      internal override string Make(MakeParams mp) { return String.Format("{0:00}", mp.Time.Hour); }
      internal override string GetHint() { return "Hour"; }
    }

    private class Day : Base
    {
      internal Day() : base("day") { }
      /// <summary>
      /// Day is not padded (5), whereas Day2 pads to two digits (05).
      /// </summary>
      internal override string Make(MakeParams mp) { return String.Format("{0}", mp.Time.Day); }
      internal override string GetHint() { return "Day"; }
    }

    private class Day2 : Base
    {
      internal Day2() : base("day2") { }
      internal override string Make(MakeParams mp) { return String.Format("{0:00}", mp.Time.Day); }
      internal override string GetHint() { return "Day"; }
    }

    private class MonthNum : Base
    {
      internal MonthNum() : base("monthnum") { }
      internal override string Make(MakeParams mp) { return String.Format("{0}", mp.Time.Month); }
      internal override string GetHint() { return "Month"; }
    }

    private class MonthNum2 : Base
    {
      internal MonthNum2() : base("monthnum2") { }
      internal override string Make(MakeParams mp) { return String.Format("{0:00}", mp.Time.Month); }
      internal override string GetHint() { return "Month"; }
    }

    private class Month : Base
    {
      internal Month() : base("month") { }
      /// <summary>
      /// Full month name formatted by the current culture, unlike the numeric MonthNum and
      /// MonthNum2.
      /// </summary>
      internal override string Make(MakeParams mp) { return mp.Time.ToString("MMMM"); }
      internal override string GetHint() { return "Month"; }
    }

    private class Year : Base
    {
      internal Year() : base("year") { }
      internal override string Make(MakeParams mp) { return String.Format("{0}", mp.Time.Year); }
      internal override string GetHint() { return "Year"; }
    }

    private class DayOfWeek : Base
    {
      internal DayOfWeek() : base("dayofweek") { }
      /// <summary>
      /// Formats the DayOfWeek enum value, so the result is its English name such as "Monday".
      /// </summary>
      internal override string Make(MakeParams mp) { return String.Format("{0}", mp.Time.DayOfWeek); }
      internal override string GetHint() { return "Day Of Week"; }
    }

    private class ChannelName : Base
    {
      internal ChannelName() : base("channel") { }
      internal override string Make(MakeParams mp)
      {
        // A null channel yields "noname", so this item never returns empty text.
        String ch_name = (mp.Channel == null) ? "noname": mp.Channel.m_Caption;
        return _m.FixBadCharsForFileName(ch_name, false).Trim();
      }
      internal override string GetHint() { return "Channel caption"; }
    }

    private class EpgCaption : Base
    {
      internal EpgCaption() : base("epg") { }
      internal override string Make(MakeParams mp)
      {
        // With no EPG the text is empty, and Make then trims the separator left before the
        // placeholder.
        String s = _m.FixBadCharsForFileName((mp.Epg == null) ? "" : mp.Epg.Caption, false);

        if ( s.Length > MAX_EPG_LEN )
          s = s.Substring( 0, MAX_EPG_LEN) + "...";

        return s.Trim();
      }
      internal override string GetHint() { return "EPG caption"; }
    }

    private class EpgTotal : Base
    {
      internal EpgTotal() : base("epgtotal") { }
      internal override string Make(MakeParams mp)
      {
        if ( (mp == null) || (mp.Epg == null) )
          return "";

        String caption     = _m.FixBadCharsForFileName(mp.Epg.Caption, false).Trim();
        String description = _m.FixBadCharsForFileName(mp.Epg.Description, false);

        // A caption gets a full stop only when it does not already end in punctuation, then a
        // space before the description. Example with the GetToolTips data: "Top Designers. " (15
        // characters) plus the description is cut at 50 to "Top Designers. FTV gives you a closer
        // and exclusiv...".
        if ( caption.Length > 0 )
        {
          if ( Char.IsPunctuation( caption[caption.Length-1] ) == false )
            caption += ".";
          caption += " ";
        }

        String s = caption + description;

        if ( s.Length > MAX_EPG_LEN )
          s = s.Substring( 0, MAX_EPG_LEN) + "...";

        return s.Trim();
      }
      internal override string GetHint() { return "Epg Caption + Description"; }
    }
    

    /// <summary>
    /// Make matches aliases by scanning this list in order and taking the first equal Alias.
    /// </summary>
    private List<Base>    m_Items = new List<Base>();

    public  List<String>  Examples = new List<String>();
    
    public RecordFileNameGenerator()
    {
      m_Items.Add( new ChannelName() );
      m_Items.Add( new EpgCaption() );
      m_Items.Add( new EpgTotal() );
      m_Items.Add( new Year() );
      m_Items.Add( new Month() );
      m_Items.Add( new MonthNum() );
      m_Items.Add( new MonthNum2() );
      m_Items.Add( new Day() );
      m_Items.Add( new Day2() );
      m_Items.Add( new Hour() );
      m_Items.Add( new Minute() );
      m_Items.Add( new Second() );
      m_Items.Add( new DayOfWeek() );
      m_Items.Add( new Percent() );
      
      Examples.Add( "%channel%\\%day2% %month% - %hour%.%minute%.%second% - %epgtotal%");
      Examples.Add( "%channel% - %day2% %month% - %hour%.%minute%.%second%");
      Examples.Add( "%year% %month%\\%channel% - %day2%, %hour%.%minute%.%second%");
    }

    /// <summary>
    /// Despite its name, strips spaces and punctuation from the end of the builder. Example:
    /// "News\12.30.15 - " becomes "News\12.30.15" when %epgtotal% is empty. Backslash and slash
    /// count as punctuation too, so a trailing folder separator is removed as well.
    /// </summary>
    void MyLeftTrim(StringBuilder result)
    {
      int i;
      for ( i=result.Length-1; i>=0; i-- )
      {
        if ( result[i] != ' ' && !Char.IsPunctuation( result[i] ) )
          break;
      }
      if ( i+1 < result.Length )
        result.Remove( i+1, result.Length-i-1 );
    }

    /// <summary>
    /// The template is case-insensitive because each alias is lowered before lookup. A "%" with no
    /// closing "%" after it is copied as is, and a placeholder whose alias matches no item is
    /// replaced by "!Format error!" in the name.
    /// </summary>
    public String Make( String format, Channel ch, EpgParams ev, DateTime Localtime )
    {
      MakeParams mp  = new MakeParams();
      mp.Channel     = ch;
      mp.Epg         = ev;
      mp.Time        = Localtime;
      StringBuilder  result = new StringBuilder();

      // Templates are written with backslashes, as in Examples, and are converted to the platform
      // separator before scanning.
      format = format.Replace( '\\', NoPCL.API.DirectorySeparatorChar );

      for ( int f = 0; f < format.Length; f++ )
      {
        if ( format[f] == '%' )
        {
          int e = format.IndexOf( '%', f+1 );
        
          if ( e < 0 )
          {
            result.Append(format[f]);
          }
          else
          {
            String s = format.Substring( f + 1, e - f - 1).ToLower();
            // Moving f onto the closing percent sign lets the loop's increment continue just after
            // the placeholder.
            f = e;
            bool isFinded = false;
            foreach (Base b in m_Items)
            {
              if ( b.Alias == s )
              {
                String app = b.Make(mp);
                if ( String.IsNullOrEmpty(app) )
                  MyLeftTrim(result);
                else
                  result.Append(app);

                isFinded = true;
                break;
              }
            }
            if ( !isFinded )
              result.Append("!Format error!");
          }
        }
        else
        {
          result.Append(format[f]);          
        }
      }
      // Subfolders are allowed here, so separators stay, but any colon from the third character on
      // becomes a space.
      return FixBadCharsForFileName(result.ToString(), true);
    }

    public String GetToolTips()
    {
      StringBuilder result = new StringBuilder();

      MakeParams mp = new MakeParams();
      mp.Channel = new Channel();
      mp.Channel.m_Caption = "Fashion TV";
      // Uses the current time, so the sample values shown for the time aliases change with each
      // call.
      mp.Time = MyStrings.SafeDateTimeNow();
      mp.Epg = new EpgParams();
      mp.Epg.Caption = "Top Designers";
      mp.Epg.Description = "FTV gives you a closer and exclusive look at the world";

      result.Append(mp.Channel.m_Caption + "\r\n");
      result.Append(String.Format("{0} - {1}\r\n", mp.Time.ToLongDateString(), mp.Time.ToLongTimeString()));
      result.Append(String.Format("{0} - {1}\r\n", mp.Epg.Caption, mp.Epg.Description));
      result.Append("\r\n");

      foreach (Base b in m_Items)
      {
        String hint = String.Format("%{0}% - {1}\r\n", b.Alias, b.Make(mp));
        result.Append(hint);
      }

      return result.ToString();
    }


    public String MakeForChannel( String format, Channel channel )
    {
      EpgParams epgInfo = null;
      if (channel != null)
      {
        // The EPG lookup uses the channel's ID at the current UTC time, while the time in the name
        // comes from SafeDateTimeNow.
        epgInfo = EPG.EpgInstance.GetEpgItemForRecord(channel.m_ID, ChannelTime.UtcNow());
      }

      return Make( format, channel, epgInfo, MyStrings.SafeDateTimeNow());
    }

    /// <summary>
    /// Each bad character is replaced by a space rather than removed, so the length stays the same
    /// and sb keeps the indexes of s. Without subfolders, "\", ":" and "/" are bad too.
    /// </summary>
    public String FixBadCharsForFileName(String s, bool possible_subfolders)
    {
      if ( String.IsNullOrEmpty(s) )
        return "";

      StringBuilder sb = new StringBuilder(s);

      // With subfolders allowed, slash, backslash and colon are kept except as below.
      String badchars = "<>|?*\n\r\t\"";
      if (possible_subfolders == false)
        badchars += "\\:/";

      for ( int a = 0; a < s.Length; a++ )
      {
        if (badchars.IndexOf(s[a]) >= 0)
        {
          sb[a] = ' ';
          continue;
        }
      }

      // case for "C:\fsdfsd":
      for (int a = 2; a < s.Length; a++)
      {
        if (s[a] == ':')
          sb[a] = ' ';
      }

      return sb.ToString();
    }

    public static RecordFileNameGenerator _m = new RecordFileNameGenerator();
  }

}// namespace
