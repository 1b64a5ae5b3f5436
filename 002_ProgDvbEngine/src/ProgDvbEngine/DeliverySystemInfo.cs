/*
 * Holds one delivery-system record: two 16-bit IDs (m_NID, m_TID) and an array of frequencies that
 * all share one set of tuning values, such as symbol rate, modulation, polarisation flags, FEC,
 * roll-off, tuner type and satellite position.
 */
using System;

using BaseTypes;

namespace ProgDvbEngine
{
    public class DeliverySystemInfo
    {
        
        public UInt16 m_NID;
        
       
        public UInt16 m_TID;
		
		

        public Int32[] m_Freq;

       
        public Int32 m_SymbolRate;
       
		
		
        public EModulationValues m_Modulation;
      
		
        public Boolean m_IsVertialPolarization;
      
		
        public Boolean m_IsCircual;
      
		
        public Boolean m_IsDvbS2;
      
		
        public EFecValues m_FEC;
        
		
        public ERollOffValues m_RollOff;
       
		
        public ETunerTypes m_TunerType;
       
		
        public Int32 m_SatPosition;
    }
}
