/*
 * Checks that base channel types survive round trips: a channel written through Channel2File into
 * a memory stream must read back with the same identity, text, flags, time spans and language
 * streams, and every FEC value must survive conversion to text and back. The second class drives
 * ChannelTime, a static clock shared by the whole process, so it always puts the clock back in a
 * finally block.
 */
using System;
using System.IO;
using BaseTypes;
using CrossPlatformCpp;
using Xunit;

namespace Tests.BaseTypesTests
{
    public class BaseTypesTests
    {
        [Fact]
        public void ChannelWrittenByChannel2FileReadsBackEqual()
        {
            // The channel mixes a non-ASCII caption, a negative EPG shift and a nested language
            // stream, so text encoding, signed spans and nested records all pass through the
            // writer.
            var ch = new Channel
            {
                m_Caption = "Первый канал HD", m_ProviderName = "Prov", m_NetworkName = "Net",
                m_Url = "http://127.0.0.1/live.ts", m_Frequency = 11727000, m_SymbolRate = 27500,
                m_VideoPID = 101, m_Flags = EChFlags.Scrambled | EChFlags.Favorite0,
                m_TunerType = ETunerTypes.DVB_S, m_EpgShift = TimeSpan.FromMinutes(-60),
                m_CatchupType = ECatchupType.Flussonic, m_ChannelNumber = 7,
                m_LngStreams = new[] { new ChannelLngStream { m_StreamType = EStreamTypes.Audio, m_Pid = 102, m_LanguageID = new LanguageID { UIntValue = 0x737572 } } },
            };
            ch.m_ID.m_SID = 17; ch.m_ID.m_DevID.All = 0x00020010; ch.m_ID.Position = 130; ch.m_ID.LnbPort = 2;
            ch.ArchiveRecordTime = TimeSpan.FromDays(3);

            var ms = new MemoryStream();
            Channel2File.Write(new BinaryWriter(ms), ch);
            // The exact byte count pins the record layout, so adding or resizing any field fails
            // here. The position check at the end shows that Read consumes exactly what Write
            // produced.
            Assert.Equal(1926, ms.Length);
            // Write leaves the stream at its end, so it must be rewound before reading.
            ms.Position = 0;
            var back = Channel2File.Read(new BinaryReader(ms));

            Assert.Equal(0, back.m_ID.CompareIDes(ch.m_ID));
            Assert.Equal(ch.m_Caption, back.m_Caption);
            Assert.Equal(ch.m_Url, back.m_Url);
            Assert.Equal(ch.m_Flags, back.m_Flags);
            Assert.Equal(TimeSpan.FromMinutes(-60), back.m_EpgShift);
            Assert.Equal(TimeSpan.FromDays(3), back.ArchiveRecordTime);
            Assert.Equal(ECatchupType.Flussonic, back.m_CatchupType);
            Assert.Equal(102, back.m_LngStreams[0].m_Pid);
            Assert.Equal(0x737572u, back.m_LngStreams[0].m_LanguageID.UIntValue);
            Assert.Equal(1926, ms.Position);
        }

        [Fact]
        public void EveryFecWrittenAsTextParsesBackToItself()
        {
            // Every enum member is covered, so a new member without a text form fails this test.
            foreach (EFecValues fec in Enum.GetValues(typeof(EFecValues)))
                Assert.Equal(fec, Values.FecFromString(Values.FecAsString(fec)));
        }
    }
}

namespace Tests.BaseTypesTests
{
    public class ChannelTimeTests
    {
        [Fact]
        public void ChannelClockFollowsChannelStartAndResets()
        {
            try
            {
                // The clock is expected to report about this moment, within -1 to 5 seconds, once
                // the channel start is set.
                DateTime start = DateTime.UtcNow.AddHours(-2);
                CrossPlatformCpp.ChannelTime.OnChangeChannel(start);
                Assert.InRange((CrossPlatformCpp.ChannelTime.UtcNow() - start).TotalSeconds, -1, 5);
                Assert.InRange((CrossPlatformCpp.ChannelTime.GetTimeForOtt() - start).TotalSeconds, -1, 5);

                // Passing MinValue turns the shift off: OTT time reads back as MinValue and the
                // delta is zero.
                CrossPlatformCpp.ChannelTime.OnChangeChannel(DateTime.MinValue);
                Assert.Equal(DateTime.MinValue, CrossPlatformCpp.ChannelTime.GetTimeForOtt());
                Assert.Equal(TimeSpan.Zero, CrossPlatformCpp.ChannelTime.GetDeltaTime());
            }
            finally
            {
                // The reset also runs when an assert fails, so a shifted clock never leaks into
                // other tests.
                CrossPlatformCpp.ChannelTime.OnChangeChannel(DateTime.MinValue);
            }
        }
    }
}
