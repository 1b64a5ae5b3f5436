/*
 * Describes one transponder list by region, city and provider, and builds captions and ids from
 * those parts with "##" as the separator. GetRegionID packs the lower-cased "region##city" form,
 * and ExtractRegionID splits such a string back into its two parts. A static helper formats one
 * transponder's caption according to tuner type. LoadTranspondersListParams carries a device, a
 * list id and the list that receives the loaded transponders.
 */
using System;
using BaseTypes;
namespace Providers.Satellite.TranspondersBase
{
    using Tools;
    using System.Collections.Generic;

    public class ListInfo
    {
        public CTransponderListID m_ID;
        public string m_Region = "";
        public string m_City = "";
        public string m_Provider;

        public string Caption
        {
            get
            {
                // Without both a provider and a city, the provider is dropped: region "A" with
                // city "" gives "A", and "A" with "B" gives "A - B"; with all three set the result
                // is "A - B - C".
                if (string.IsNullOrEmpty(m_Provider) || string.IsNullOrEmpty(m_City))
                    return (string.IsNullOrEmpty(m_City)) ? m_Region : m_Region + " - " + m_City;

                return string.Format("{0} - {1} - {2}", m_Region, m_City, m_Provider);
            }
            // The whole text goes into the region and the city is cleared, so reading the caption
            // back returns the same text.
            set
            {
                m_Region = value;
                m_City = "";
            }
        }
        public static string GetRegionStringID(string region, string city)
        {
            // Lower-casing makes ids that differ only by case collapse into one; "A" and "B" give
            // "a##b".
            return Tools.CfgString.ToLower(region + "##" + city);
        }

        public static CTransponderListID GetRegionID(ETunerTypes type, string region, string city)
        {
            return new CTransponderListID(type, Tools.CfgString.ToLower(region + "##" + city));
        }


        public static bool ExtractRegionID(string regID, out string region, out string city)
        {
            region = "";
            city = "";

            // Splits at the first "##", so "a##b" gives "a" and "b"; text without the marker
            // becomes the region with an empty city, and the result is true either way.
            int ind = regID.IndexOf("##");

            if (ind >= 0)
            {
                region = regID.Substring(0, ind);
                city = regID.Substring(ind + 2, regID.Length - ind - 2);
            }
            else
                region = regID;

            return true;
        }

        internal string GetM3uBaseItemID()
        {
            return string.Format("~{0}##{1}##{2}", m_Region, m_City, m_Provider);
        }

        public static string GetTransponderCaption(TransponderInfo tr, bool long_style, ETunerTypes type)
        {
            string sCaption = "";

            switch (type)
            {
                case ETunerTypes.eSatellite:
                    // Frequency and symbol rate use integer division by 1000, so remainders are
                    // dropped; DVB-S2 modulations add " [S2]".
                    sCaption = (tr.m_Frequency / 1000).ToString() + " - " + (tr.m_IsVertPol ? "V" : "H") + " - " + (tr.m_SymbolRate / 1000).ToString();
                    if (Values.IsDvbS2(tr.m_DvbModulationPack.Modulation))
                        sCaption += " [S2]";
                    break;
                case ETunerTypes.eCableA:   //cable DVB-C
                    // The frequency is shown as thousands plus a three-digit fraction, e.g. 346000
                    // gives "346.000".
                    sCaption = string.Format("{0}.{1:000} - {2} - {3}",
                                tr.m_Frequency / 1000,
                                tr.m_Frequency % 1000,
                                tr.m_SymbolRate / 1000,
                                Values.ModulationAsString(tr.m_DvbModulationPack.Modulation, true));
                    break;
                case ETunerTypes.eATSC:
                case ETunerTypes.eSemiDigitalCable:	//Cable Clear QAM (or 1)
                    int srate = tr.m_SymbolRate / 1000;
                    // The symbol rate shows one truncated decimal unless it is whole: 6000000
                    // gives srate 6000 and "6", while 5381000 gives srate 5381 and "5.3".
                    string sRate = ((srate % 1000 == 0) ? ((srate / 1000).ToString()) : ((srate / 1000).ToString() + "." + ((srate / 100) % 10).ToString()));
                    sCaption = string.Format("{0}.{1:000} - {2} MHz",
                                tr.m_Frequency / 1000, tr.m_Frequency % 1000,
                                sRate);

                    if (!(string.IsNullOrEmpty(tr.m_ChName)))
                        sCaption = tr.m_ChName + ": " + sCaption;
                    break;
                case ETunerTypes.eStreamIPTV:  //m3u
                    sCaption = tr.m_Url;
                    break;
                case ETunerTypes.eSmartDevices:     //android TV devices
                    sCaption = (tr.m_Frequency / 1000).ToString() + " MHz";
                    break;
            }

            // Tuner types with no case here return an empty caption.
            return sCaption;
        }


    } //class ListInfo

    ///////////////////////////////////
    //
    public class LoadTranspondersListParams
    {
        public DeviceID m_DeviceID;
        public CTransponderListID m_ID;
        public bool m_bForceOrigenal;
        public ChList.Import.M3uFormat.M3uFileInfo m_M3uFileInfo;
        public List<TransponderInfo> m_ResultList;

        public ETunerTypes m_TunerType
        {
            get
            {
                // This value comes from m_ID, so m_ID must be set before it is read.
                return m_ID.Type;
            }
        }

        public LoadTranspondersListParams(DeviceID dev, CTransponderListID id, List<TransponderInfo> list)
        {
            m_DeviceID = dev;
            m_ID = id;
            m_ResultList = list;
        }

    }

}
