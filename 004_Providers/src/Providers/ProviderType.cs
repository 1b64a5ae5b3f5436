/*
 * Defines the abstract provider base. Each provider owns a ProviderParams object seeded with its
 * device ID and tuner type, and it refers back to its provider type for caption and device info.
 * Most members are virtual defaults that subclasses override. Update throttling reads and writes
 * the last update time per device and sub-ID through the task manager's settings, and archive
 * bounds are derived from a channel's record time. A small ini-file subclass carries provider
 * settings for Load and Save.
 */
using System;
using System.Collections.Generic;

using BaseTypes;
using ChList;
using Providers.Devices;
using Providers.MenuTree;
using Providers.Satellite;
using EPG.Data;

namespace Providers {
    public abstract class Provider : MenuTree.IItemTag {
        /// <summary>
        /// Created once per provider. The constructor fills in device ID and tuner type, and
        /// GetDeviceID and GetTunerType read them back.
        /// </summary>
        private BaseEngine.ProviderParams m_ProviderParams = new BaseEngine.ProviderParams();
        public BaseEngine.ProviderParams ProviderParams {
            get { return m_ProviderParams; }
        }

        public Provider(DeviceIDWT devID, ProviderType pt) {
            m_ProviderParams.m_DeviceID = devID.m_ID;
            m_ProviderParams.m_TunerType = devID.m_TunerType;
            m_ProviderType = pt;
        }

        /// <summary>
        /// Set by the constructor and replaceable through SetProviderType; GetCaption reads
        /// DeviceInfo through it.
        /// </summary>
        private ProviderType m_ProviderType;
        internal void SetProviderType(ProviderType pt) {
            m_ProviderType = pt;
        }
        public virtual ProviderType GetProviderType() {
            return m_ProviderType;
        }
        
        public abstract AvailableFunctions GetAvailableFunctions();
        public virtual bool IsDialogPressent() {
            return true;
        }
        public virtual void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action) {
        }
        public virtual string GetCaption() {
            // A missing DeviceInfo yields a null caption rather than an empty string.
            var di = GetProviderType().DeviceInfo;
            if (di == null)
                return null;
            return di.Name;
        }
        /// <summary>
        /// иногда имя провайдера может быть не достаточным для пользователя и тогда мы показываем дополнительную информацию, обычно url сервера (IPTV, IdeaSat)
        /// </summary>
        public virtual string GetToolTip() {
            return "";
        }

        public virtual void SetBaseUrl(string url) {
        }

        internal virtual void Save(ProvidersConfigFile ini, string key) {
        }
        internal virtual void Load(ProvidersConfigFile ini, string key) {
        }
        
        public virtual void UpdateProviderParamsFromTree() {
        }
        
        public virtual bool IsRequestOnlyOptionsDialogForSetup() {
            return true;
        }
        public virtual bool IsQuickUpdate() {//быстрая ли загрузка списка с сайта
            return true;
        }

        public virtual bool IsDymanicEpgRequest() {
            return false;
        }

        public virtual bool IsRequestSetup() {
            return false;
        }

        public virtual void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders) {

        }

        public virtual bool IsRequestEpgAliases() {
            return false;
        }

        public virtual EChannelPropertesDlgType GetChannelPropertiesDlgType() {
            return EChannelPropertesDlgType.DvbChannel;
        }

        public virtual string GetUpdateLinkState() {
            return "";
        }

        public virtual void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p) {
            // Subclasses call this first and then change single fields, as DvbOverIPProvider does
            // with the group type.
            p.m_bIsPossibleChannelsInRootInGroupMode = true;
            p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.ProviderName;
            p.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.ByPosition;
            p.m_ChannelNumberMode = BaseTypes.ChannelsTreeFormat.EChannelNumberMode.Numbers;
        }

        /// <summary>
        /// только для провайдеров использующих транспондеры
        /// </summary>
        public virtual CTransponderListID GetTranponderListID() {
            return null;
        }

        public DeviceIDWT GetDeviceIDWT() {
            // Built from the virtual getters, so overrides of GetDeviceID or GetTunerType show up
            // here and in GetShortProviderID.
            return new DeviceIDWT {m_ID = GetDeviceID(), m_TunerType = GetTunerType()};
        }
        public virtual DeviceID GetDeviceID() {
            return ProviderParams.m_DeviceID;
        }
        public virtual ETunerTypes GetTunerType() {
            return ProviderParams.m_TunerType;
        }


        public virtual bool UpdateDynamicUrlBeforeOpenChannel(OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi, bool forceNewSession) {
            return false;
        }
        public virtual void UpdateDynamicUrlBeforeSetTransponder(TransponderInfo trInfo) {
        }
        public virtual void UpdateEpgChannelID(ref ChannelID id, ref object tag) {
            // Only the device part of the ID is rewritten; the tag is left as it is.
            id.m_DevID = GetDeviceID();
        }

        public virtual void OnExit() {
        }
        
        public virtual ShortProviderID GetShortProviderID() {
            return new ShortProviderID {m_DeviceID = GetDeviceID(), m_TunerType = GetTunerType()};
        }
        public virtual string GetPackIDForUpdateFilesFromMySite() {
            return null;
        }

        public virtual IAutoUpdateInterface GetAutoUpdateInterface() {
            return null;
        }

        public virtual bool ScanOrUpdate(ProvidersEngine.MyDialogOwner parent, List<JalmeTec.Task> tasks, bool forscan) {
            return false;
        }

        protected virtual int GetUpdateIntervalInMinutes() { 
            // An override returning zero or less turns off interval-based updates in
            // CheckUpdateInterval.
            return (int) JalmeTec.TaskManager.DefaultUpdateInterval.TotalMinutes;
        }

        public virtual bool CheckUpdateInterval(JalmeTec.UpdateProviderRequestParams p, string subid) {
            // Always and ForList modes pass at once. Any other mode passes only when an interval
            // above zero has elapsed since the last stored update for this device and sub-ID.
            // Example: with an interval of 60, a last update at 10:00 and now at 10:59, the check
            // gives false, while now at 11:00 gives true.
            bool res = p.IntervalMode == JalmeTec.UpdateProviderRequestParams.EIntervalMode.Always || p.IntervalMode == JalmeTec.UpdateProviderRequestParams.EIntervalMode.ForList;
            if (!res) {
                var m = GetUpdateIntervalInMinutes();
                if (m > 0) {
                    var lastUpdateTimeUtc = JalmeTec.TaskManager._m.Settings.GetProviderLastUpdateTimeUtc(GetDeviceID(), subid);
                    res = p.UtcNow - lastUpdateTimeUtc >= TimeSpan.FromMinutes(m);
                }
            }
            // A passing check stamps the current time, so an immediate second call returns false
            // in interval mode. ForList checks leave the stamp untouched and so do not delay the
            // next regular update.
            if (res && p.IntervalMode != JalmeTec.UpdateProviderRequestParams.EIntervalMode.ForList) {
                JalmeTec.TaskManager._m.Settings.SetProviderLastUpdateTimeUtc(GetDeviceID(), subid, p.UtcNow);
            }
            return res;
        }
        public virtual void GetTaskListForProviderUpdate(JalmeTec.UpdateProviderRequestParams p) {
        }

        public virtual bool DynamicRequestEpg(BaseTypes.Channel ch) {
            return false;
        }

        public virtual bool GetArchiveBounds(BaseTypes.Channel ch, EpgChannel epgChannel, ref DateTime utcBegin, ref DateTime utcEnd) {
            // A null channel, or a record time of zero or less, means there is no archive.
            if (ch == null) return false;

            var recordTime = ch.ArchiveRecordTime;

            if (recordTime <= TimeSpan.Zero)
                return false;

            utcEnd = DateTime.UtcNow;

            // The window is capped at 365 days. A 3-day record time gives a begin 72 hours before
            // now, while a 400-day one gives 365 days.
            if (recordTime > TimeSpan.FromDays(365)) {
                recordTime = TimeSpan.FromDays(365);
            }
            utcBegin = utcEnd - recordTime;
            return true;
        }
    }

    /// <summary>
    /// Ini file over a PclFile, used as the store that Save and Load write and read under a key.
    /// </summary>
    public class ProvidersConfigFile : Tools.NetIniFile {
        public ProvidersConfigFile(NoPCL.PclFile file)
            : base(file, false, null) {
        }
    }
}
