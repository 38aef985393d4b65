/*
 * The COM interfaces through which the engine calls the application: ListLabel hands the engine its
 * IUnknown (the LLXInterface option, set by UpdateLLXBase); the engine asks it for
 * IDesignerFunctionEnumeration / IDesignerObjectEnumeration, gets each DesignerFunction as a VARIANT
 * from Next and asks that for ILLXFunction. All methods are PreserveSig; the vtable order (after
 * IUnknown's QueryInterface, AddRef, Release) is the order below, repeated in
 * stubs/engine/ll12engine.h:
 *   ILLXFunction                 {e3fb641e-42ad-47ed-87db-c7fe23807503}: SetLLJob, SetOption,
 *     GetOption, GetName, GetDescr, GetGroups, GetGroupDescr, GetParaCount, GetParaTypes,
 *     CheckSyntax, Execute, GetVisibleFlag, GetParaValueHint
 *   IDesignerFunctionEnumeration {df0938ae-0b26-40a6-9703-c7aafcc40fcf}: Next, Skip, Reset, Clone
 *   IDesignerObjectEnumeration   {0c29c79b-25cb-47af-a0c7-f2414d592352}: Next, Skip, Reset, Clone
 * Strings cross as BSTR, object as VARIANT (by value as a parameter), bool as a 2-byte VARIANT_BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A designer function as the engine calls it.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("e3fb641e-42ad-47ed-87db-c7fe23807503")]
	public interface ILLXFunction
	{
		[PreserveSig] int SetLLJob(int hLLJob, int pLLBase);
		[PreserveSig] int SetOption(int nOption, int nValue);
		[PreserveSig] int GetOption(int nOption, out int pnValue);
		[PreserveSig] int GetName(out string pbsName);
		[PreserveSig] int GetDescr(out string pbsDescr);
		[PreserveSig] int GetGroups(out string pbsGroups);
		[PreserveSig] int GetGroupDescr(string bsGroup, out string pbsDescr);
		[PreserveSig] int GetParaCount(out int pnMinParas, out int pnMaxParas);
		[PreserveSig] int GetParaTypes(out int pnTypeRes, out int pnTypeArg1, out int pnTypeArg2, out int pnTypeArg3, out int pnTypeArg4);
		[PreserveSig] int CheckSyntax(ref string pbsError, out int pnTypeRes, out int pnTypeResLL, ref int pnDecs, int nArgs, [MarshalAs(UnmanagedType.Struct)] object VarArg1, [MarshalAs(UnmanagedType.Struct)] object VarArg2, [MarshalAs(UnmanagedType.Struct)] object VarArg3, [MarshalAs(UnmanagedType.Struct)] object VarArg4);
		[PreserveSig] int Execute(out object pVarRes, out int pnTypeRes, out int pnTypeResLL, ref int pnDecs, int nArgs, [MarshalAs(UnmanagedType.Struct)] object VarArg1, [MarshalAs(UnmanagedType.Struct)] object VarArg2, [MarshalAs(UnmanagedType.Struct)] object VarArg3, [MarshalAs(UnmanagedType.Struct)] object VarArg4);
		[PreserveSig] int GetVisibleFlag([MarshalAs(UnmanagedType.VariantBool)] out bool pbVisible);
		[PreserveSig] int GetParaValueHint(int nPara, out string pbsHint, out string pbsTabbedList);
	}

	/// <summary>
	/// The application's designer functions, one per Next (count 1; count 0 and a new round after the last).
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("df0938ae-0b26-40a6-9703-c7aafcc40fcf")]
	public interface IDesignerFunctionEnumeration
	{
		[PreserveSig] void Next(int size, out object functions, out int count);
		[PreserveSig] void Skip(int value);
		[PreserveSig] void Reset();
		[PreserveSig] IDesignerFunctionEnumeration Clone();
	}

	/// <summary>
	/// The application's designer objects, one per Next (count 1; count 0 and a new round after the last).
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0c29c79b-25cb-47af-a0c7-f2414d592352")]
	public interface IDesignerObjectEnumeration
	{
		[PreserveSig] void Next(int size, out object objects, out int count);
		[PreserveSig] void Skip(int value);
		[PreserveSig] void Reset();
		[PreserveSig] IDesignerObjectEnumeration Clone();
	}
}
