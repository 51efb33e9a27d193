/*
 * Imported COM interface for the device: it reads the Probes collection, runs CalZero, triggers
 * Measure with an optional int argument that defaults to 0, and sets RemoteMode, which has no
 * getter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CA200SRVRLib;

[ComImport]
[Guid("A930F0DB-F79A-467A-8479-F8369B063B8D")]
[TypeIdentifier]
public interface ICa
{
	[DispId(1)]
	Probes Probes
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(17)]
	void CalZero();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(18)]
	void Measure([In] int newVal = 0);

	[DispId(41)]
	int RemoteMode
	{
		[DispId(41)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		set;
	}
}
