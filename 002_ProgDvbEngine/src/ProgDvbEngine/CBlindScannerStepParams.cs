/*
 * Groups the inputs of one blind-scan step (tree item, frequency, polarisation, minimum symbol
 * rate, step) with fields that receive its results, including a next frequency.
 */
using BaseTypes;
using BaseEngine;

namespace ProgDvbEngine
{
    public class CBlindScannerStepParams
    {
        public ProviderParams m_DiseqTreeItem;

        public int m_Frequency;
        public bool m_IsVerticalPolarisation;

        public int m_MinSymbolRate;

        public int m_Step;

        //result
        public int m_ResultFrequency;
        public int m_ResultNextFrequency;

        public int m_ResultSymbolRate;

        public EModulationValues m_ResultModulation;
        public EFecValues m_ResultFEC;
        
        public ERollOffValues m_ResultRollOff;
        public EPilotValues m_ResultPilot;

    }
}
