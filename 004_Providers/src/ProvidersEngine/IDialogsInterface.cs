using System.Collections.Generic;
using BaseTypes;

namespace ProvidersEngine
{
    /// <summary>
    /// The dialogs the providers engine asks the program to show.
    /// </summary>
    public interface IDialogsInterface
    {
        bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list);
        void BDADeviceOptionsDlg(MyDialogOwner owner, DeviceID devID, DialogResultAction action);
    }
}
