/*
 * Declares the EPG storage event delegate signatures, an order for current and upcoming events,
 * and a two-method progress interface.
 */
using System.Collections.Generic;
using EPG.Data;

namespace EPG.Data
{
    public delegate void ParentControlRequestEvent(EpgDataStorage storage, int age, List<EpgChannel> channels);
    public delegate void AfterImportEvent(EpgDataStorage storage);
    public delegate void EpgNewTextStatusEvent(object sender,string text);
    public delegate void EpgDataChangedEvent(EpgDataStorage storage, EpgDataChangedEventArgs e);
    public delegate void EpgChannelChangedEvent(EpgDataStorage storage, EpgChannelChangedEventArgs args);

    /// <summary>
    /// Implicit values are 0, 1 and 2 in declaration order.
    /// </summary>
    public enum EEventOrder { Now, Next, NextAfterNext };

    public interface IProgressDisplay
    {
        void IProgressDisplay_Init(int max);
        void IProgressDisplay_Inc();
    }

}
