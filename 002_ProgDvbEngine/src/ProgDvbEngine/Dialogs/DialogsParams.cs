/*
 * Defines the parameter classes of the Dialogs namespace and the enums they use.
 * InternetGateClient, InternetGateServer and ProgMediaClient are public field holders deriving
 * from Base, each carrying an EOperation; the server class adds encoder lists with selected
 * indexes and traffic counters. Three internal structs named after them have fixed byte sizes and
 * one private field each, so they reserve blocks of those sizes in sequential layout without
 * exposing any contents. Only the StructLayout Size values define these structs.
 */
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;

namespace ProgDvbEngine
{
    namespace Dialogs
    {
        /// <summary>
        /// Shared by all three classes; values are implicit, 0 to 3 in declaration order.
        /// </summary>
        public enum   EOperation
        {
            oGetDialog,
            oGetStatistic,
            oCreateAcount,
            oCheckAccount 
        };
        public enum EProtocol
        {
            pUnicast,
            pMulticast,
            pBroadcast
        };
        /// <summary>
        /// Numbers are explicit with no member for 1, so a cast from 1 yields an unnamed EFormat.
        /// </summary>
        public enum EFormat
        {
            fTS = 0,
		    fASF = 2
        };
        //----------------------------------------------------------------------
        public class InternetGateClient : Base
        {
            public EOperation m_Operation;
        
            public string m_Login;
            public string m_Password;
        };
        //----------------------------------------------------------------------
        public class InternetGateServer : Base
        {
            public EOperation m_Operation;

            public string m_Login;
            public string m_Password;

            public List<string> m_VideoEncoders;
            /// <summary>
            /// Index into m_VideoEncoders, so it must lie in 0..Count-1 of that list when used.
            /// </summary>
            public int m_VideoEncoderIndex; //selected
            public int m_VideoBitrate;
            public int m_VideoQuality;

            public List<string> m_AudioEncoders;
            /// <summary>
            /// Same rule as the video index, measured against m_AudioEncoders.
            /// </summary>
            public int m_AudioEncoderIndex; //selected
            public int m_AudioBitrate;
            

            public bool m_bResize;
            public int m_ResizeWidth;
            public int m_ResizeHeight;
            

            public long m_Traffic;
            public int m_Errors;
            public bool m_Connected;




        };
        //----------------------------------------------------------------------
        public class ProgMediaClient : Base
        {
            public EOperation m_Operation;
            public EFormat m_Format;
			
			/// <summary>
			/// Null until set, since the class has no constructor.
			/// </summary>
			public IPAddress m_ServerIP;
			
			public int m_Port;
			

			public long m_TrafficCount;
			
			public int m_ErrorCount;  //number of errors

			public string m_AdminPassword;
			public string m_UserPassword;
        };
        //----------------------------------------------------------------------
        [StructLayout(LayoutKind.Sequential, Size = 216)]
        internal struct SInternetGateClient
        {
            /// <summary>
            /// The field only fixes the start of the block; Size gives the struct its full byte
            /// count, and no member exposes the rest.
            /// </summary>
            private int m_Data;
        };

        /// <summary>
        /// Opaque block like the one above, sized by the attribute alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8272)]
        internal struct SInternetGateServer
        {
            private long m_Data;
        };

        /// <summary>
        /// Same pattern, with a long field instead of an int.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 248)]
        internal struct SProgMediaClient
        {
            private long m_Data;
        };

    }
}
