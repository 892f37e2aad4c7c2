namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>The IDualBar_v3_015 interface.</summary>
    [Guid("21E103E3-67E4-4BB6-9582-D993B40EC39A")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    public interface IDualBar_v3_015 : IDualBar_v2_3
    {
        /// <summary>
        ///    Gets or sets the <see cref="P:PBSymLib.IDualBar_v3_015.BackgroundColor"/> property value.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65537)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65537)]
        [param: In]
        set; }

        /// <summary>
        ///    Gets or sets the <see cref="P:PBSymLib.IDualBar_v3_015.FillColor"/> property value.
        /// </summary>
        [DispId(65538)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65538)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65538)]
        [param: In]
        set; }

        /// <summary>
        ///    Gets or sets the <see cref="P:PBSymLib.IDualBar_v3_015.LineColor"/> property value.
        /// </summary>
        [DispId(65539)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65539)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65539)]
        [param: In]
        set; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.LineStyle"/> property value.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65540)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Application"/> property value.
        /// </summary>
        [DispId(65541)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65541)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Container"/> property value.
        /// </summary>
        [DispId(65542)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65542)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.EndTime"/> property value.
        /// </summary>
        [DispId(65543)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65543)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Font"/> property value.
        /// </summary>
        [DispId(65544)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65544)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets or sets the <see cref="P:PBSymLib.IDualBar_v3_015.Name"/> property value.
        /// </summary>
        [DispId(65545)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65545)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65545)]
        [param: In]
        [param: MarshalAs(UnmanagedType.BStr)]
        set; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Parent"/> property value.
        /// </summary>
        [DispId(65546)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65546)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.PtCount"/> property value.
        /// </summary>
        [DispId(65547)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65547)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.StartTime"/> property value.
        /// </summary>
        [DispId(65548)]
        string StartTime { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65548)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Type"/> property value.
        /// </summary>
        [DispId(65549)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65549)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.IsMultiState"/> property value.
        /// </summary>
        [DispId(65550)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65550)]
        get; }

        /// <summary>
        /// The GetCapability method.
        /// </summary>
        /// <param name="lCapabilityID">The lCapabilityID parameter.</param>
        /// <returns>The bool value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability(
            [In]
                int lCapabilityID);
        /// <summary>
        /// The GetTagName method.
        /// </summary>
        /// <param name="lTagNumber">The lTagNumber parameter.</param>
        /// <returns>The BSTR value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(65552)]
        string GetTagName(
            [In]
                int lTagNumber);
        /// <summary>
        /// The _xGetValue method.
        /// </summary>
        /// <param name="vrDate">The vrDate parameter.</param>
        /// <param name="vrStatus">The vrStatus parameter.</param>
        /// <returns>The _xGetValue value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        object _xGetValue(
            [In, MarshalAs(UnmanagedType.Struct)]
                object vrDate, 
            [In, MarshalAs(UnmanagedType.Struct)]
                object vrStatus);
        /// <summary>
        /// The SetName method.
        /// </summary>
        /// <param name="lpszName">The lpszName parameter.</param>
        /// <returns>The bool value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName(
            [In, MarshalAs(UnmanagedType.BStr)]
                string lpszName);
        /// <summary>
        /// The SetTimeRange method.
        /// </summary>
        /// <param name="lpszStartTime">The lpszStartTime parameter.</param>
        /// <param name="lpszEndTime">The lpszEndTime parameter.</param>
        /// <returns>The bool value.</returns>
        [DispId(65555)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange(
            [In, MarshalAs(UnmanagedType.BStr)]
                string lpszStartTime, 
            [In, MarshalAs(UnmanagedType.BStr)]
                string lpszEndTime);

        /// <summary>
        /// The _xTop.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [DispId(-2147397625)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        get; [DispId(-2147397625)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [param: In]
        set; }

        /// <summary>
        /// The _xLeft.
        /// </summary>
        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-2147397624)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-2147397624)]
        [param: In]
        set; }

        /// <summary>
        /// The _xHeight.
        /// </summary>
        [DispId(-2147397623)]
        short _xHeight { [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-2147397623)]
        get; [DispId(-2147397623)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [param: In]
        set; }

        /// <summary>
        /// The _xWidth.
        /// </summary>
        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-2147397616)]
        get; [DispId(-2147397616)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [param: In]
        set; }

        /// <summary>
        /// The Selected.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147397628)]
        get; [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147397628)]
        set; }

        /// <summary>
        /// The Lower.
        /// </summary>
        [DispId(1)]
        object Lower { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get; [DispId(1)]
        [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        /// The Orientation.
        /// </summary>
        [DispId(2)]
        int Orientation { [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; [param: In]
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        /// The Start.
        /// </summary>
        [DispId(3)]
        object Start { [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get; [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        set; }

        /// <summary>
        /// The Upper.
        /// </summary>
        [DispId(4)]
        object Upper { [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get; [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        /// The SetTagName method.
        /// </summary>
        /// <param name="lpcstrTagName">The lpcstrTagName parameter.</param>
        /// <returns>The bool value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        bool SetTagName(
            [In, MarshalAs(UnmanagedType.BStr)]
                string lpcstrTagName);
        /// <summary>
        /// The GetMultiState method.
        /// </summary>
        /// <returns>The IDualMultiState value.</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// The SetMultiState method.
        /// </summary>
        /// <param name="idisp">The idisp parameter.</param>
        /// <returns>The IDispatch value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState(
            [In, MarshalAs(UnmanagedType.IDispatch)]
                object idisp);
        /// <summary>
        /// The MakeStatic method.
        /// </summary>
        /// <returns>The bool value.</returns>
        [DispId(65558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        /// <summary>
        /// The DefineMSProperties method.
        /// </summary>
        /// <returns>The bool value.</returns>
        [DispId(65559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// The GetValue method.
        /// </summary>
        /// <param name="vrDate">The vrDate parameter.</param>
        /// <param name="vrStatus">The vrStatus parameter.</param>
        /// <returns>The GetValue value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue(
            [MarshalAs(UnmanagedType.Struct), Out]
                out object vrDate, 
            [MarshalAs(UnmanagedType.Struct), Out]
                out object vrStatus);

        /// <summary>
        /// The Rotation.
        /// </summary>
        [DispId(65561)]
        short Rotation { [DispId(65561)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; [DispId(65561)]
        [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        /// The Visible.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible { [DispId(-2147397626)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147397626)]
        [param: In]
        set; }

        /// <summary>
        /// The Enabled.
        /// </summary>
        [DispId(-2147397627)]
        bool Enabled { [DispId(-2147397627)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; [DispId(-2147397627)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [param: In]
        set; }

        /// <summary>
        /// The EnableScript.
        /// </summary>
        [DispId(65562)]
        bool EnableScript { [DispId(65562)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; [param: In]
        [DispId(65562)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        /// The CreateMultiState method.
        /// </summary>
        /// <param name="TagName">The TagName parameter.</param>
        /// <returns>The IDualMultiState value.</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState(
            [In, MarshalAs(UnmanagedType.BStr)]
                string TagName);
        /// <summary>
        /// The Flip method.
        /// </summary>
        /// <param name="FlipType">The FlipType parameter.</param>
        /// <returns>The bool value.</returns>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip(
            [In]
                pbFlipType FlipType);
        /// <summary>
        /// The DataPoint.
        /// </summary>
        [DispId(6)]
        IDualDataPoint DataPoint { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// The TypeModifier.
        /// </summary>
        [DispId(65565)]
        string TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(65565)]
        get; [DispId(65565)]
        [param: MarshalAs(UnmanagedType.BStr)]
        [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.NamedValues"/> property value.
        /// </summary>
        [DispId(65566)]
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65566)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.Layers"/> property value.
        /// </summary>
        [DispId(65567)]
        IDualLayers Layers { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65567)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.ConnectionPoints"/> property value.
        /// </summary>
        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints { [DispId(65568)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.IsAttachedToConnector"/> property value.
        /// </summary>
        [DispId(65569)]
        bool IsAttachedToConnector { [DispId(65569)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; }

        /// <summary>
        ///    Gets the <see cref="P:PBSymLib.IDualBar_v3_015.IsConnected"/> property value.
        /// </summary>
        [DispId(65570)]
        bool IsConnected { [DispId(65570)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; }

        /// <summary>
        /// The GetConnectors method.
        /// </summary>
        /// <returns>The IDualConnectors value.</returns>
        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// The SymbolAttachments.
        /// </summary>
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments { [DispId(65572)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// The IsAttachedToSymbol.
        /// </summary>
        [DispId(65573)]
        bool IsAttachedToSymbol { [DispId(65573)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get; }

        /// <summary>
        /// The AttachedToSymbol.
        /// </summary>
        [DispId(65574)]
        IDualSymbol AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65574)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// The AttachedToConnector.
        /// </summary>
        [DispId(65575)]
        IDualSymbol AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65575)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// The GetPIValue method.
        /// </summary>
        /// <returns>The GetPIValue value.</returns>
        [DispId(65576)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
