using System;
using System.Runtime.InteropServices;


namespace BraneZo.EricModule
{
	/// <summary>
	/// Parameters for calls that need the certificate: its handle and the PIN. Passed to the native
	/// library as a pointer to a struct with this field order; strings as UTF-8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class eric_verschluesselungs_parameter
	{
		public uint version;
		public uint zertfikatHandle;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string pin;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string abrufCode;
	}

	/// <summary>
	/// Holder data for a new certificate (EricCreateCertificates).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class eric_zertifikat_parameter
	{
		public uint version;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string name;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string land;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string ort;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string organisation;
		[MarshalAs(UnmanagedType.LPUTF8Str)]
		public string email;
	}

	/// <summary>
	/// Print parameters of EricBearbeiteVorgang; the program prints nothing and passes null.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class eric_druck_parameter
	{
	}

	/// <summary>
	/// PIN status reported by GetPinStatus.
	/// </summary>
	public enum eric_pinstatus
	{
		ERIC_PIN_STATUS_BLOCKED = 1, // ERIC_PIN_STATUS_BLOCKED: Zertifikat gesperrt
		ERIC_PIN_STATUS_LAST_RETRY = 3, // ERIC_PIN_STATUS_LAST_RETRY: Die nächste falsche PIN sperrt das Zertifikat
	}
}
