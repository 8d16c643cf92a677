/*
 * Declares COM interop types for a signature tablet library: delegates for pen data and report
 * exception events, interfaces for pen samples, USB device identity, model information, tablet
 * capability and a protocol helper, and enums for image encoding and scaling. The interfaces are
 * ComImport with fixed Guids and DispIds, so each member binds to the native library by those ids;
 * renumbering or reordering them breaks the binding. TypeIdentifier marks the types as embedded
 * interop types, which the runtime matches by Guid or by scope and name instead of by assembly.
 */
namespace wgssSTU
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Receives each pen sample as a COM interface pointer to IPenData.
    /// </summary>
    [TypeIdentifier("20007867-2524-410F-A904-CF6A6A976D89", "wgssSTU.ITabletEvents2_onPenDataEventHandler")]
    public delegate void ITabletEvents2_onPenDataEventHandler([In()][MarshalAs(UnmanagedType.Interface)] IPenData pPenData);

    /// <summary>
    /// Receives an ITabletEventsException wrapper when the event source reports a report exception.
    /// </summary>
    [TypeIdentifier("20007867-2524-410F-A904-CF6A6A976D89", "wgssSTU.ITabletEvents2_onGetReportExceptionEventHandler")]
    public delegate void ITabletEvents2_onGetReportExceptionEventHandler([In()][MarshalAs(UnmanagedType.Interface)] ITabletEventsException pException);

    [TypeIdentifier()]
    [Guid("20005380-DA13-492A-A97F-EE5811B49B1C")]
    [ComImport()]
    public interface ITabletEventsException
    {
        /// <summary>
        /// InternalCall means the method has no managed body; the call is dispatched to the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7425)]
        void getException();
    }

    [TypeIdentifier()]
    [Guid("20006935-F639-4B1E-845F-5B6A6E590E7F")]
    [ComImport()]
    public interface IUsbDevice
    {
        /// <summary>
        /// The USB product id, an unsigned 16-bit value, is what simulateEncodingFlag takes as its
        /// idProduct argument.
        /// </summary>
        [DispId(2050)]
        ushort idProduct { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2050)] get; }
    }

    [TypeIdentifier()]
    [Guid("20003BCE-8DD9-43AD-819B-F746171CA1EC")]
    [ComImport()]
    public interface IPenData
    {
        /// <summary>
        /// Each sample field is unsigned: sw is a byte, and x and y are 16-bit, so they range from
        /// 0 to 65535.
        /// </summary>
        [DispId(3330)]
        byte sw { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3330)] get; }

        [DispId(3332)]
        ushort x { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3332)] get; }

        [DispId(3333)]
        ushort y { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3333)] get; }
    }

    [TypeIdentifier()]
    [Guid("200021D5-E224-4C70-A8CB-A62E90183DA9")]
    [ComImport()]
    public interface IInformation
    {
        /// <summary>
        /// The BSTR returned by the COM object is marshalled into a managed string.
        /// </summary>
        [DispId(2817)]
        string modelName { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2817)]
        [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [TypeIdentifier()]
    [Guid("200028BD-1A2E-4C77-BEBB-EBEF8989EFEA")]
    [ComImport()]
    public interface ICapability
    {
        /// <summary>
        /// Tablet coordinate maxima, screen width and height, and resolution, all as unsigned
        /// 16-bit values.
        /// </summary>
        [DispId(3073)]
        ushort tabletMaxX { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3073)] get; }

        [DispId(3074)]
        ushort tabletMaxY { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3074)] get; }

        [DispId(3076)]
        ushort screenWidth { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3076)] get; }

        [DispId(3077)]
        ushort screenHeight { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3077)] get; }

        [DispId(3079)]
        ushort resolution { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3079)] get; }
    }

    /// <summary>
    /// Several names alias the same value: Raw is 0 like 1bit, Zlib is 1 like 1bit_Zlib, Bulk is 16
    /// like 1bit_Bulk, and 16bit_565 is 2 like 16bit. Each Bulk mode is its base mode plus 16, for
    /// example 16bit is 2 and 16bit_Bulk is 18, and 24bit is 4 and 24bit_Bulk is 20. Because of the
    /// aliases, ToString on a shared value may return either name.
    /// </summary>
    [TypeIdentifier("20007867-2524-410F-A904-CF6A6A976D89", "wgssSTU.encodingMode")]
    public enum encodingMode
    {
        EncodingMode_1bit = 0,
        EncodingMode_1bit_Zlib = 1,
        EncodingMode_16bit = 2,
        EncodingMode_24bit = 4,
        EncodingMode_1bit_Bulk = 16,
        EncodingMode_16bit_Bulk = 18,
        EncodingMode_24bit_Bulk = 20,
        EncodingMode_Raw = 0,
        EncodingMode_Zlib = 1,
        EncodingMode_Bulk = 16,
        EncodingMode_16bit_565 = 2,
    }

    [TypeIdentifier("20007867-2524-410F-A904-CF6A6A976D89", "wgssSTU.Scale")]
    public enum Scale
    {
        Scale_Stretch = 0,
        Scale_Fit = 1,
        Scale_Clip = 2,
    }

    [TypeIdentifier("20007867-2524-410F-A904-CF6A6A976D89", "wgssSTU.encodingFlag")]
    public enum encodingFlag
    {
        /// <summary>
        /// Each value is a distinct bit, so flags can be combined bitwise; for example Zlib (1)
        /// combined with 16bit (4) gives 5.
        /// </summary>
        EncodingFlag_Zlib = 1,
        EncodingFlag_1bit = 2,
        EncodingFlag_16bit = 4,
        EncodingFlag_24bit = 8,
    }

    [TypeIdentifier()]
    [Guid("200014AC-4DBF-40A9-9312-090B8A8EE289")]
    [ComImport()]
    public interface IProtocolHelper5 : IProtocolHelper4
    {
        /// <summary>
        /// Takes a USB product id and an encoding flag byte, which defaults to 0, and returns a
        /// byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6158)]
        byte simulateEncodingFlag([In()] ushort idProduct, [In()] byte encodingFlag = 0);

        /// <summary>
        /// The image and backgroundColor are passed as VARIANTs, and the result comes back as a
        /// SAFEARRAY of unsigned bytes. encodingMode is a byte here, so an encodingMode value must
        /// be cast, which works because every defined value fits in a byte; Clip is also a byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6163)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)]
        Array resizeAndFlatten([In()][MarshalAs(UnmanagedType.Struct)] object image, [In()] uint offsetX, [In()] uint offsetY, [In()] uint bitmapWidth, [In()] uint bitmapHeight, [In()] ushort screenWidth, [In()] ushort screenHeight, [In()] byte encodingMode, [In()] Scale Scale, [In()][MarshalAs(UnmanagedType.Struct)] object backgroundColor, [In()] byte Clip);
    }
}
