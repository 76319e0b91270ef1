#region

using System;
using Steamworks;

#endregion

namespace Steamworks.Messages
{
    /// <summary>
    /// This is not one of the types ReadSteamGameMessage decodes. Its fields are only set through
    /// the constructor below.
    /// </summary>
    public struct MsgServerSendInfo_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;
        private bool m_bIsVACSecure;
        private char[] m_rgchServerName;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            // The id is stored as a raw ulong so the struct holds plain data. A new CSteamID is
            // built on every read.
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgServerSendInfo_t(CSteamID ServerID, string ServerName, bool IsSecure)
        {
            m_dwMessageType = EMessage.k_EMsgServerSendInfo;
            m_ulSteamIDServer = ServerID.allBits;
            m_bIsVACSecure = IsSecure;
            // A null ServerName throws here. The array length follows the string, with no cap and
            // no terminator added.
            m_rgchServerName = ServerName.ToCharArray();
        }
    }

    public struct MsgServerFailAuthentication_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgServerFailAuthentication_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgServerFailAuthentication;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    public struct MsgServerPassAuthentication_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgServerPassAuthentication_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgServerPassAuthentication;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    public struct MsgServerExiting_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgServerExiting_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgServerExiting;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    public struct MsgServerPingResponse_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgServerPingResponse_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgServerPingResponse;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    /// <summary>
    /// This type is decoded by ReadSteamGameMessage, with the type enum first. Assuming a 4-byte
    /// EMessage, the ulong aligns to 8, giving 16 bytes.
    /// </summary>
    public struct MsgClientInitiateConnection_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgClientInitiateConnection_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgClientInitiateConnection;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    public struct MsgClientBeginAuthentication_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;
        private uint m_uTokenLen;
        private char[] m_rgchToken;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgClientBeginAuthentication_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgClientBeginAuthentication;
            m_uTokenLen = 0;
            // This 1024-char buffer only lasts until SetToken, which replaces it with an array
            // sized to the token.
            m_rgchToken = new char[1024];
            m_ulSteamIDServer = ServerID.allBits;
        }

        /// <summary>
        /// A null pchToken throws before anything changes. Otherwise both fields are assigned
        /// before the length check, so a mismatched unLen throws after the token and length have
        /// already been overwritten. Because this is a struct, calling it on a copy, such as one
        /// returned by a property or a readonly field, leaves the original unchanged.
        /// </summary>
        public void SetToken(string pchToken, uint unLen)
        {
            m_rgchToken = pchToken.ToCharArray();
            m_uTokenLen = unLen;
            // This compares UTF-16 char counts, e.g. "abc" needs unLen 3.
            if (pchToken.Length != unLen)
            {
                throw new ArgumentException(
                    "The unLen passed to SetToken was not the same as the actual pchToken length!  This is probably (certainly?) an error.");
            }
        }

        public uint GetTokenLen()
        {
            return m_uTokenLen;
        }

        /// <summary>
        /// Returns the stored array itself, so a caller's changes show up here and in every struct
        /// copy sharing that array.
        /// </summary>
        public char[] GetTokenPtr()
        {
            return m_rgchToken;
        }
    }

    /// <summary>
    /// Decoded by ReadSteamGameMessage. Only the type and server id are carried, 16 bytes under the
    /// same 4-byte EMessage assumption.
    /// </summary>
    public struct MsgClientLeavingServer_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgClientLeavingServer_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgClientLeavingServer;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    public struct MsgClientPing_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgClientPing_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgClientPing;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    /// <summary>
    /// Token handling matches MsgClientBeginAuthentication_t, including the 1024-char start buffer
    /// and the order inside SetToken.
    /// </summary>
    public struct MsgP2PSendingTicket_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;
        private uint m_uTokenLen;
        private char[] m_rgchToken;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgP2PSendingTicket_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgP2PSendingTicket;
            m_ulSteamIDServer = ServerID.allBits;
            m_uTokenLen = 0;
            m_rgchToken = new char[1024];
        }

        public void SetToken(string pchToken, uint unLen)
        {
            // As above, a mismatch throws only after both fields are overwritten.
            m_rgchToken = pchToken.ToCharArray();
            m_uTokenLen = unLen;
            if (pchToken.Length != unLen)
            {
                throw new ArgumentException(
                    "The unLen passed to SetToken was not the same as the actual pchToken length!  This is probably (certainly?) an error.");
            }
        }

        public uint GetTokenLen()
        {
            return m_uTokenLen;
        }

        public char[] GetTokenPtr()
        {
            return m_rgchToken;
        }
    }

    public struct MsgVoiceChatPing_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgVoiceChatPing_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgVoiceChatPing;
            m_ulSteamIDServer = ServerID.allBits;
        }
    }

    /// <summary>
    /// Only the payload length is carried here. The voice bytes themselves are not a field.
    /// </summary>
    public struct MsgVoiceChatData_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;
        private uint m_uDataLength;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public MsgVoiceChatData_t(CSteamID ServerID)
        {
            m_dwMessageType = EMessage.k_EMsgVoiceChatData;
            m_ulSteamIDServer = ServerID.allBits;
            m_uDataLength = 0;
        }

        /// <summary>
        /// No bound is checked, so any uint is kept as given.
        /// </summary>
        public void SetDataLength(uint unLength)
        {
            m_uDataLength = unLength;
        }

        public uint GetDataLength()
        {
            return m_uDataLength;
        }
    }

    /// <summary>
    /// Decoded by ReadSteamGameMessage. With default marshalling a bool becomes 4 bytes. Assuming a
    /// 4-byte EMessage, that gives 4 + 4 padding + 8 + 4 + 4 trailing padding = 24 bytes.
    /// </summary>
    public struct MsgRematchRequest_t : ISteamGameMessages
    {
        private EMessage m_dwMessageType;
        private ulong m_ulSteamIDServer;
        /// <summary>
        /// With no access modifier this is private like the other fields. Accepted is the only
        /// public view of it.
        /// </summary>
        bool m_rematchAccepted;

        // Fake property for the message type (done like this to keep structure the same as C version)
        public EMessage MessageType
        {
            get { return m_dwMessageType; }
        }

        public CSteamID ServerID
        {
            get { return new CSteamID(m_ulSteamIDServer); }
        }

        public bool Accepted { get { return m_rematchAccepted; } }

        public MsgRematchRequest_t(CSteamID ServerID, bool Accept)
        {
            m_dwMessageType = EMessage.k_EMsgRematchRequest;
            m_ulSteamIDServer = ServerID.allBits;
            m_rematchAccepted = Accept;
        }
    }
}
