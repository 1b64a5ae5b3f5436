/*
 * Static helpers answer questions about channel lists: which single device a channel or the
 * current tree belongs to, whether a satellite position or device occurs, and which distinct
 * provider entries the channels cover. SaveParameters holds save options.
 */
using System;
using System.Collections.Generic;
using BaseTypes;

namespace ChList
{
   public partial class InfoFunctions
   {
      /// <summary>
      /// With a channel, returns its device; with null, returns the device shared by every channel
      /// node of the current tree, or an empty ID if there is no tree, no channel node, or mixed
      /// devices.
      /// </summary>
      public static DeviceID GetCurrentDeviceOrDeviceFromCurrentList(Channel ch)
      {
         if (ch != null)
            return ch.m_ID.m_DevID;
         else
         {
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            DeviceID id = DeviceID.Empty();
            if (tree != null)
            {
               foreach (Node it in tree)
               {
                  if (it.Type == Node.EType.Channel)
                  {
                     // The first channel seeds id, and any later mismatch ends the search with
                     // empty.
                     if (id.IsEmpty())
                        id = it.Channel.m_ID.m_DevID;
                     else if (id.Compare(it.Channel.m_ID.m_DevID) != 0)
                        return DeviceID.Empty();
                  }
               }
            }
            return id;
         }
      }

      public static bool IsDvbSPositionPressent(int pos, List<Channel> allChannels)
      {
         foreach (Channel ch in allChannels)
         {
            // Only DVB-S channels are matched on position.
            if (ch.m_TunerType == ETunerTypes.DVB_S && ch.m_ID.Position == pos)
            {
               return true;
            }
         }
         return false;
      }

      public static bool IsDevicePressent(BaseTypes.DeviceID devID, List<Channel> allChannels)
      {
         foreach (Channel c in allChannels)
         {
            // Matching uses IsSameNetBase, not exact device equality.
            if (c.m_ID.m_DevID.IsSameNetBase(devID))
               return true;
         }
         return false;
      }

      public static List<ShortProviderID> GetScanPoints(List<Channel> allChannels)
      {
         // Keeps one entry per provider, in order of first appearance, found by linear search.
         List<ShortProviderID> res = new List<ShortProviderID>();
         foreach (Channel c in allChannels)
         {
            bool bFound = false;
            foreach (ShortProviderID s in res)
            {
               if (s.IsSameProviderID(c))
               {
                  bFound = true;
                  break;
               }
            }
            if (!bFound)
               res.Add(new ShortProviderID(c));
         }
         return res;
      }
   }

   public class SaveParameters
   {
      public static SaveParameters SaveAllWithoutExt()
      {
         // The factories set DevIDList to null, replacing the default empty list.
         return new SaveParameters() { DevIDList = null };
      }

      public static SaveParameters SaveAll()
      {
         return new SaveParameters() { DevIDList = null, bIncludeExt=true };
      }

      public List<uint> DevIDList = new List<uint>();
      public bool bIncludeTrees = true;
      public bool bIncludeExt = false;
   }
}
