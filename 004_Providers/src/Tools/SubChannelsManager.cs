/*
 * Helps present and choose among a channel's sub-channel URLs: it builds a readable caption for
 * each one, orders them, and picks one that can be recorded or downloaded. GenSubChannelCaption
 * joins known stream properties with ", ", and IsNeedIndexs uses those captions to detect entries
 * that would look the same. SortCompare and IsNeedSort cover ordering, and
 * TryFindRecordOrDownloadLink walks the sub-channel tree to set the collection's current entry.
 * GetSubChannelUrlCollecttion fetches a collection through BackApi and removes entries with
 * repeated URLs.
 */
using System;
using BaseEngine;
using BaseTypes;
using System.Text;
using System.Collections.Generic;
using NoPCL;

namespace Tools
{
  public class SubChannelsManager
  {
    public bool IsNeedIndexs(List<SubChannelUrl> subs, bool isCrypted)
    {
      if ( subs.Count < 2 )
        return false;

      List<String> captions = new List<string>();

      foreach ( var s in subs )
        captions.Add( GenSubChannelCaption(s, isCrypted) );

      // Sorting puts equal captions next to each other, so comparing neighbours finds any
      // duplicate.
      captions.Sort();

      for ( int s = 1; s < captions.Count; s++ )
      {
        if (captions[s-1] == captions[s])
          return true;
      }

      return false;
    }

    /// <summary>
    /// Orders playable entries first, then the larger bandwidth alias, then the higher bitrate, so
    /// the best stream comes first. For example, 4000000 BPS sorts before 2000000 BPS when the
    /// first two keys are equal.
    /// </summary>
    public int SortCompare(SubChannelUrl a, SubChannelUrl b)
    {
      if ( a.m_IsSupportedForPlayback != b.m_IsSupportedForPlayback )
        return (b.m_IsSupportedForPlayback ? 1 : 0) -  (a.m_IsSupportedForPlayback ? 1 : 0);

      if ( a.m_BandwidthAlias != b.m_BandwidthAlias )
        return (int)(b.m_BandwidthAlias) - (int)(a.m_BandwidthAlias);

      if ( a.m_BitrateBPS != b.m_BitrateBPS )
        return b.m_BitrateBPS - a.m_BitrateBPS;
      
      return 0;
    }

    /// <summary>
    /// True when some entry is unplayable or has a known bandwidth alias; otherwise every entry
    /// would tie on the first two sort keys.
    /// </summary>
    public bool IsNeedSort(List<SubChannelUrl> subs)
    {
      if ( subs.Count < 2 )
        return false;

      foreach (SubChannelUrl sub in subs)
      {
        if (sub.m_IsSupportedForPlayback == false)
          return true;
        if (sub.m_BandwidthAlias != EBandwidthAlias.Unknown)
          return true;
      }

      return false;
    }


    public static String GenSubChannelCaption(SubChannelUrl sub, bool isCrypted)
    {
      String sep  = ", ";
      String bandwidth = "";
      String result = "";

      StringBuilder stc = new StringBuilder();

      if ( sub.m_IsRadio )
      {
        if ( stc.Length != 0 )
          stc.Append(sep);
        stc.Append("Audio");
      }

      if ( sub.m_VideoWidth > 0 )
      {
        if ( stc.Length != 0 )
          stc.Append(sep);

        if ((sub.m_VideoHeight == 1080) && (sub.m_VideoWidth == 1080))
          stc.Append("1080P");
        else
          stc.AppendFormat( "{0}x{1}", sub.m_VideoWidth, sub.m_VideoHeight );
      }

      // The bandwidth name is shown only when no video width is known; for width 0, HD720 and
      // HD1080 show "720P" and "1080P".
      if ( (sub.m_BandwidthAlias != EBandwidthAlias.Unknown) && (sub.m_VideoWidth <= 0))
      {
        bandwidth = "";
        switch ( sub.m_BandwidthAlias )
        {
          case EBandwidthAlias.Small:
            bandwidth = "Small";
            break;
          case EBandwidthAlias.Medium:
            bandwidth = "Medium";
            break;
          case EBandwidthAlias.HD720:
            if ( sub.m_VideoWidth == 0 )
              bandwidth = "720P";
            break;
          case EBandwidthAlias.HD1080:
            if ( sub.m_VideoWidth == 0 )
              bandwidth = "1080P";
            break;
        }
        if ( bandwidth != "" )
        {
          if ( stc.Length != 0 )
            stc.Append(sep);
          stc.Append( bandwidth );
        }
      }

      if ( sub.m_BitrateBPS > 0 )
      {
        if ( stc.Length != 0 )
          stc.Append(sep);
        // Shifting right by 10 divides by 1024, so 2048000 BPS is shown as "2000kbs".
        stc.AppendFormat( "{0}kbs", sub.m_BitrateBPS >> 10 );
      }

      if ( sub.m_Is3D )
      {
        if ( stc.Length != 0 )
          stc.Append(sep);
        stc.Append( "3D" );
      }

      if ( sub.m_TransportFormat != "" )
      {
        if ( stc.Length != 0 )
          stc.Append(sep);
        stc.Append( sub.m_TransportFormat );
      }

      if ( String.IsNullOrEmpty(sub.m_Caption) == false )
      {
        if (stc.Length != 0)
          result = String.Format( "{0} [{1}]", sub.m_Caption, stc );
        else
          result = sub.m_Caption;
      }
      else
        result = stc.ToString();

      // With no caption and no properties, the nearest owner up the chain with a caption supplies
      // the text.
      if ( result == "" )
      {
        SubChannelUrl owner = sub.m_Owner;
        while ( (owner != null) && (result == "") )
        {
          result = owner.m_Caption;
          owner = owner.m_Owner;
        }
      }

      // The URL is used only for streams that are not crypted; a URL longer than 23 characters is
      // shown as "..." plus its last 17 characters, 20 in all.
      if ( (result == "") && (isCrypted == false) )
      {
        result = sub.m_Url;
        if ( result.Length > 23 )
          result = "..." + result.Substring(result.Length - 17, 17);
      }

      return result;
    }

    protected static void UpdateSubChannelUrlCollecttion(Channel ch, SubChannelsUrlCollection p)
    {
      if (p != null)
      {
        for (int i = 0; i < p.m_SubChannels.Count; i++)
        {
          for (int j = i + 1; j < p.m_SubChannels.Count; j++)
          {
            // When a URL repeats, the earlier entry is removed and j restarts from i, so for URLs
            // A, B, A the list becomes B, A.
            if (p.m_SubChannels[i].m_Url == p.m_SubChannels[j].m_Url)
            {
              p.m_SubChannels.RemoveAt(i);
              j = i;
            }
          }
        }
      }
    }

    /// <summary>
    /// Depth first: an entry with children is not checked itself, and the first leaf that allows
    /// recording or downloading becomes m_Current.
    /// </summary>
    private bool TryFindRecordOrDownloadLink(SubChannelsUrlCollection subs, List<SubChannelUrl> list)
    {
      foreach (SubChannelUrl a in list)
      {
        if (a.m_Childs == null)
        {
          if (a.m_IsRecordPossible || a.m_IsDownloadPossible)
          {
            subs.m_Current = a;
            return true;
          }
        }
        else if (this.TryFindRecordOrDownloadLink(subs, a.m_Childs))
        {
          return true;
        }
      }

      return false;
    }

    public bool TryFindRecordOrDownloadLink(SubChannelsUrlCollection subs)
    {
      // An existing current entry is kept, and no search is made.
      if (subs.m_Current != null)
      {
        return true;
      }
      return this.TryFindRecordOrDownloadLink(subs, subs.m_SubChannels);
    }



    public static SubChannelsUrlCollection GetSubChannelUrlCollecttion(Channel ch)
    {
      SubChannelsUrlCollection result = PEMain.st.BackApi.GetSubChannelUrlCollecttion(ch == null ? DeviceID.Empty() : ch.m_ID.m_DevID);
      UpdateSubChannelUrlCollecttion(ch, result);
      return result;
    }

    public static SubChannelsManager _m = new SubChannelsManager();

  }
}
