using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChFormat;
using ProgDvbEngine;
using ProgDvbEngine.Record;
using Xunit;

namespace Tests.EngineTests
{
    /// <summary>
    /// The engine wrapper over the engine's stand-in (stubs/engine), called as the service calls it.
    /// </summary>
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// Queues BeginInvoke calls until Run, as the service's run loop does.
        /// </summary>
        class QueueSync : ISyncController
        {
            List<Action> m_Queue = new List<Action>();
            public void SyncController_BeginInvoke(Delegate method, params object[] args) { m_Queue.Add(() => method.DynamicInvoke(args)); }
            public void SyncController_Invoke(Delegate method, object[] args) { method.DynamicInvoke(args); }
            public object SyncController_Invoke2(Delegate method, object[] args) { return method.DynamicInvoke(args); }
            public void Run() { var q = m_Queue; m_Queue = new List<Action>(); q.ForEach(a => a()); }
        }

        string m_Root = Path.Combine(Path.GetTempPath(), "tvengine-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        QueueSync m_Sync = new QueueSync();

        public EngineTests()
        {
            Directory.CreateDirectory(m_Root + "Record");
        }

        public void Dispose()
        {
            Engine.Stop();
            Engine.Finalization();
            Directory.Delete(m_Root, true);
        }

        bool Start()
        {
            var p = new CPreinitialization { m_bNoGraphMode = true, m_ConfigFileName = m_Root + "ProgDVBEngine.ini", m_ConfigPath2 = m_Root, m_LogsPath = m_Root };
            return Engine.Preinitialization(p) && Engine.Start2(IntPtr.Zero, m_Sync, false);
        }

        /// <summary>
        /// Starts the engine and its tuner, as the service does before it sets a channel.
        /// </summary>
        void StartWithTuner()
        {
            Assert.True(Start());
            var devices = new List<DeviceInfo>();
            DeviceFunctions.GetList(devices, false);
            Assert.True(Engine.StartDevices(new List<DevDllNameID> { devices[0].m_DllNameID }));
        }

        static Channel SatChannel()
        {
            var ch = new Channel { m_Caption = "Das Erste HD", m_TunerType = ETunerTypes.DVB_S, m_Frequency = 11494000, m_SymbolRate = 22000 };
            ch.m_ID.m_DevID.All = 0x80010000; ch.m_ID.m_SID = 10301; ch.m_ID.Position = 192;
            return ch;
        }

        [Fact]
        public void EnginePreinitialisesStartsItsTunerAndStops()
        {
            Assert.True(Start());
            Assert.Equal(m_Root + "Record", ProgDvbEngine.Record.API.GetCurrentRecDirectory());
            var devices = new List<DeviceInfo>();
            DeviceFunctions.GetList(devices, false);
            Assert.True(Engine.StartDevices(new List<DevDllNameID> { Assert.Single(devices).m_DllNameID }));
            devices.Clear();
            DeviceFunctions.GetList(devices, true);
            Assert.Equal(EState.Started, Assert.Single(devices).m_State);

            Engine.Stop();
            Assert.True(Engine.Finalization());
            Assert.Null(Engine.SetChannel(SatChannel(), null, DateTime.MinValue));
        }

        [Fact]
        public void ChannelSetIsReadBackAsCurrentChannel()
        {
            Assert.True(Start());
            Channel ch = SatChannel();
            var providers = new List<ProviderParams> { new ProviderParams { m_DeviceID = ch.m_ID.m_DevID, m_LOF1 = 9750000 } };
            // No graph while the tuner is not started.
            Assert.Null(Engine.SetChannel(ch, providers, DateTime.MinValue));
            StartWithTuner();
            Engine.SetChannel(SatChannel(), providers, DateTime.MinValue);
            CGraph gr = Engine.SetChannel(ch, providers, DateTime.MinValue);

            Assert.NotNull(gr);
            Assert.Equal("Das Erste HD", Engine.GetCurrentChannel().m_Caption);
            Assert.Equal(0, gr.GetCurrentChannel().m_ID.CompareIDes(ch.m_ID));
            CGraphDescription open = Assert.Single(CGraphDescriptionList.Get().m_List);
            Assert.True(open.m_ID.IsSame(gr));
            Assert.Equal(0, open.m_ChannelID.CompareIDes(ch.m_ID));
        }

        [Fact]
        public void RecordingWritesFileAndReportsItsEndWithTheAction()
        {
            var ends = new List<object[]>();
            Engine.CRecordStatusUpdate h = (g, id, type, action) => ends.Add(new object[] { g, id, type, action });
            Engine.OnRecordStatusUpdate += h;
            try
            {
                StartWithTuner();
                CGraph gr = Engine.SetChildChannel(SatChannel(), null, ESetChildChannelMode.None, DateTime.MinValue);
                ERecordResult reason = ERecordResult.Error;
                RecordProcessID rec = gr.StartRecord("rec.txt", DateTime.UtcNow.AddSeconds(1.8), 7, ref reason);
                Assert.Equal(ERecordResult.Ok, reason);
                Assert.Equal(m_Root + "Record/rec.txt", rec.GetStatus().m_FileName);

                // The service polls the signal every second and then runs what the engine queued.
                for (int i = 0; i < 100 && ends.Count == 0; i++)
                {
                    Thread.Sleep(100);
                    DeviceFunctions.GetSignalState(DeviceID.Empty());
                    m_Sync.Run();
                }

                object[] end = Assert.Single(ends);
                Assert.True(gr.IsSame((CGraph)end[0]));
                Assert.True(rec.IsSame((RecordProcessID)end[1]));
                Assert.Equal(EUpdateType.AfterRecordUpdate, end[2]);
                Assert.Equal(7, end[3]);
                Assert.False(ProgDvbEngine.Record.API.IsAnyRecording());
                string[] lines = File.ReadAllLines(m_Root + "Record/rec.txt");
                Assert.Equal(3, lines.Length);
                Assert.StartsWith("tuning device=80010000 ", lines[0]);
                Assert.All(lines.Skip(1), l => Assert.EndsWith(" Das Erste HD", l));

                // A recording stopped before its end hands back no finish action.
                rec = gr.StartRecord("rec2.txt", DateTime.UtcNow.AddHours(1), 7, ref reason);
                Assert.True(rec.Stop());
                m_Sync.Run();
                Assert.Equal(0, ends[1][3]);
            }
            finally
            {
                Engine.OnRecordStatusUpdate -= h;
            }
        }
    }
}
