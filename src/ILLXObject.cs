/*
 * The COM interface through which the engine lists a designer object and has it drawn: the engine
 * gets each DesignerObject as a VARIANT from IDesignerObjectEnumeration.Next and asks it for
 * ILLXObject. All methods are PreserveSig; the vtable order (after IUnknown's QueryInterface,
 * AddRef, Release) is the order below, repeated in stubs/engine/illx.cpp:
 *   ILLXObject {42f4389f-4679-45f0-94ca-579d9ccf813f}: GetName, GetDescr, Draw
 * Strings cross as BSTR; the device context as a 64-bit value.
 */
using System;
using System.Runtime.InteropServices;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A designer object as the engine calls it.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("42f4389f-4679-45f0-94ca-579d9ccf813f")]
	public interface ILLXObject
	{
		[PreserveSig] int GetName(out string pbsName);
		[PreserveSig] int GetDescr(out string pbsDescr);
		[PreserveSig] int Draw(long hDC, int left, int top, int right, int bottom);
	}
}
