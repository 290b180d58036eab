/*
 * Declares the internal contract for an app object. It exposes app state, session, crypto and
 * date-time providers, last check-in time, check-in and network state, and a log list. Its
 * operations cover connection setup, device registration, login, server check-in, saving and
 * resuming state locally or on the server, logout, exit, and writing and sending log entries.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
	internal interface IFpApp
	{
		#region Properties

		AppState AppState { get; }
		IFpSession Session { get; set; }
    IFpCryptoCompClientProvider CryptoComp { get; set; }
    IFpDateTimeProvider DateTimeProvider { get; set; }
    IFpDateTime LastCheckInTime { get; }
		CheckInState CheckInState { get; }
		NetworkState NetworkState { get; }
	  List<IFpLogItem> Log { get; set; }


    #endregion

    #region Methods

    ConnectionState SetConnectionSettings(string serverUrl, string systemKey, string proxyUrl);
		/// <summary>
		/// RegisterDevice and Login both take the password as a byte array rather than a string.
		/// </summary>
		DeviceRegState RegisterDevice(string userName, byte[] password, string registrationCode);
		AppState Login(string userName, byte[] password);
		/// <summary>
		/// CheckInState is a Flags enum, so one check-in result may report several conditions at
		/// once.
		/// </summary>
		CheckInState CheckInWithServer();
		bool SaveStateLocal();
		bool ResumeStateLocal();
		bool SaveStateServer();
		bool ResumeStateServer();
		void Logout();
		void Exit();
    void WriteLog(string logText, string location, EntryType entryType, string formId, string flag);
    bool SendLog();

    #endregion

  }
}
