internal partial class Module1
{
    /// <summary>
    /// Passes the string's pointer, cast to PIblob*, to rvp with the same source and length, so the
    /// string is filled through the blob routine; nothing is returned.
    /// </summary>
    internal static unsafe void mnr(PIstring* a, void* src, ulong string_length)
    {
        rvp((PIblob*)a, src, string_length);
    }
    /// <summary>
    /// Reads the double that rhs points to and hands that value to the mob overload that takes a
    /// double. The caller's status pointer b is returned unchanged so the call can be chained.
    /// </summary>
    internal static unsafe PIstatus* mnt(PItimestamp* a, PIstatus* b, double* rhs)
    {
        mob(a, b, *rhs);
        return b;
    }
    /// <summary>
    /// Reinterprets the first eight bytes of the timestamp as a double and returns it as is, with
    /// no conversion.
    /// </summary>
    internal static unsafe double mnu(PItimestamp* a)
    {
        return *(double*)a;
    }
    /// <summary>
    /// Reads the timestamp's leading double as seconds and converts it to a UTC DateTime counted
    /// from 621355968000000000 ticks, which is the tick count of 1970-01-01 in DateTime.
    /// Subtracting the product with -10000000.0 is the same as adding seconds × 10,000,000 ticks.
    /// For example, 1.5 becomes 15,000,000 ticks, giving 1970-01-01 00:00:01.5 UTC. The DateTime
    /// constructor throws ArgumentOutOfRangeException if the result falls outside its tick range.
    /// </summary>
    internal static unsafe System.DateTime mnv(PItimestamp* _from_obj)
    {
        System.DateTime _to_obj = new System.DateTime(621355968000000000L - (long)(*(double*)_from_obj * -10000000.0), System.DateTimeKind.Utc);
        return _to_obj;
    }
    /// <summary>
    /// True only when the status code held in the first int is exactly 0. Together with mny and
    /// mnz, exactly one of the three is true for any code.
    /// </summary>
    internal static unsafe bool mnx(PIstatus* a)
    {
        return (*(int*)a == 0) ? true : false;
    }
    /// <summary>
    /// True for codes in the closed band from -32768 to -30000. For example, -30500 and -32768
    /// match, while -29999 does not.
    /// </summary>
    internal static unsafe bool mny(PIstatus* a)
    {
        return (*(int*)a <= -30000 && *(int*)a >= -32768) ? true : false;
    }
    /// <summary>
    /// True for every code that is neither 0 nor in the -32768..-30000 band. For example, -12005
    /// and 5 both give true.
    /// </summary>
    internal static unsafe bool mnz(PIstatus* a)
    {
        return ((*(int*)a != 0) && !(*(int*)a <= -30000 && *(int*)a >= -32768)) ? true : false;
    }
    /// <summary>
    /// Overwrites the status code with newcode and returns the same pointer, so the call can be
    /// used inside an expression.
    /// </summary>
    internal static unsafe PIstatus* moa(PIstatus* a, int newcode)
    {
        *(int*)a = newcode;
        return a;
    }
    /// <summary>
    /// Copies the eight-byte value of orig into a and then writes 0 into the status. The copy
    /// happens first, so a is updated before success is reported. Returns b.
    /// </summary>
    internal static unsafe PIstatus* mob(PItimestamp* a, PIstatus* b, PItimestamp* orig)
    {
        *(double*)a = *(double*)orig;
        *(int*)b = 0;
        return b;
    }
    /// <summary>
    /// Does nothing. No cleanup is done for a status.
    /// </summary>
    internal static unsafe void moc(PIstatus* a)
    {
    }
    /// <summary>
    /// Does nothing. No cleanup is done for a timestamp.
    /// </summary>
    internal static unsafe void moe(PItimestamp* a)
    {
    }
    /// <summary>
    /// Reads the first int of the object and reinterprets its bits as unsigned. For example, -1
    /// becomes 4294967295.
    /// </summary>
    internal static unsafe uint moh(lg* a)
    {
        return (uint)(*(int*)a);
    }
    /// <summary>
    /// Always runs nhd on the object first, then frees the memory only when bit 0 of b is set. For
    /// example, b = 1 or 3 frees it, while 0 or 2 does not. The same pointer is returned in every
    /// case, so after a freeing call the caller must not dereference it.
    /// </summary>
    internal static unsafe void* moi(ec* a, uint b)
    {
        nhd(a);
        if ((b & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }
    /// <summary>
    /// Follows the same pattern as moi but with nep: nep runs first, then delete runs only if bit 0
    /// of b is 1. The returned pointer is the argument itself, whether or not it was freed.
    /// </summary>
    internal static unsafe void* moj(lg* a, uint b)
    {
        nep(a);
        if ((b & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }
    /// <summary>
    /// Treats a as a PInt* and forwards both names to rvy, returning rvy's comparison result
    /// unchanged.
    /// </summary>
    internal static unsafe PInt.comparison mom(ea* a, PIstring* name1, PIstring* name2)
    {
        return rvy((PInt*)a, name1, name2);
    }
    internal static unsafe void mou(eb** _Ptr)
    {
    }
    internal static unsafe void mov(std.qu* a, eb** _Ptr)
    {
    }
    internal static unsafe void mow(std.qu* _Alval, eb** _Pdest)
    {
    }
    internal static unsafe void mpe(ea* a)
    {
    }
    /// <summary>
    /// Ignores a and the extra argument and passes only obj to msc.
    /// </summary>
    internal static unsafe void mpo(ht* a, eb* obj, ht.hv __unnamed001)
    {
        msc(obj);
    }
    internal static unsafe void mpp(ht* a, eb* obj)
    {
        msc(obj);
    }
    /// <summary>
    /// Passes obj to rvn as an untyped pointer. The container argument a is not used.
    /// </summary>
    internal static unsafe void mpq(bq.qo* a, eb* obj)
    {
        rvn((void*)obj);
    }
    /// <summary>
    /// Returns the element pointer stored in the object's first eight bytes.
    /// </summary>
    internal static unsafe eb** mps(std.lc* a)
    {
        return *(eb***)a;
    }
    internal static unsafe eb*** mpv(eb*** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Swaps the two element pointers stored at _Left and _Right by way of a temporary. Both
    /// locations must be valid and writable.
    /// </summary>
    internal static unsafe void mpw(eb*** _Left, eb*** _Right)
    {
        eb** _Tmp = *(eb***)_Left;
        *(eb***)_Left = *(eb***)_Right;
        *(eb***)_Right = _Tmp;
    }
    /// <summary>
    /// Returns true for any pair of arguments, and mpz below returns false for any pair, so the two
    /// always give opposite answers.
    /// </summary>
    internal static unsafe bool mpy(std.qu* a, std.qu* b)
    {
        return true;
    }
    internal static unsafe bool mpz(std.qu* _Left, std.qu* _Right)
    {
        return false;
    }
    internal static unsafe std.qu* mqa(std.qt* a, std.qu* b)
    {
        return b;
    }
    /// <summary>
    /// Copies the first pointer field of a into b and returns b. Both then point at the same
    /// element.
    /// </summary>
    internal static unsafe std.lc* mqf(std.qt* a, std.lc* b)
    {
        *(eb***)b = *(eb***)a;
        return b;
    }
    /// <summary>
    /// Advances the stored element pointer by one element. Since the element is a pointer, that is
    /// 8 bytes, so an address of 0x1000 becomes 0x1008.
    /// </summary>
    internal static unsafe std.lz* mqg(std.lz* a)
    {
        *(eb***)a = *(eb***)a + 1;
        return a;
    }
    internal static unsafe std.lc* mqh(std.lc* a)
    {
        *(eb***)a = *(eb***)a + 1;
        return a;
    }
    internal static unsafe void mqi(std.lz* a, std.lz* b)
    {
    }
    /// <summary>
    /// Compares the first eight bytes of each iterator as 64-bit integers, which is pointer
    /// identity of the stored element address. mqk is its exact negation.
    /// </summary>
    internal static unsafe bool mqj(std.lz* a, std.lz* _Right)
    {
        return (*(long*)a == *(long*)_Right) ? true : false;
    }
    internal static unsafe bool mqk(std.lz* a, std.lz* _Right)
    {
        return !(*(long*)a == *(long*)_Right) ? true : false;
    }
    /// <summary>
    /// Stores _Parg as the current position and returns a. The _Pvector argument is not read.
    /// </summary>
    internal static unsafe std.lz* mql(std.lz* a, eb** _Parg, std._Container_base0* _Pvector)
    {
        *(eb***)a = _Parg;
        return a;
    }
    internal static unsafe std.lc* mqm(std.lc* a, eb** _Parg, std._Container_base0* _Pvector)
    {
        *(eb***)a = _Parg;
        return a;
    }
    internal static unsafe eb** mqo(std.lz* a)
    {
        return *(eb***)a;
    }
    internal static unsafe eb** mqp(std.lc* a)
    {
        return *(eb***)a;
    }
    internal static unsafe std.qt* mqr(std.qt* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Runs mqq with a and _Right, then returns a so assignments can be chained.
    /// </summary>
    internal static unsafe std.qt* mqs(std.qt* a, std.qt* _Right)
    {
        mqq(a, _Right);
        return a;
    }
    internal static unsafe std.qt* mqt(std.qt* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.qu* mqv(std.qu* a, std.qu* b)
    {
        return a;
    }
    internal static unsafe std.qu* mqv(std.qu* a)
    {
        return a;
    }
    internal static unsafe void mqx(std.qx* a)
    {
    }
    internal static unsafe eb** mrc(eb** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Returns null whatever the argument.
    /// </summary>
    internal static unsafe eb** mrh(eb** a)
    {
        return null;
    }
    internal static unsafe void mrk(eb** _First, eb** _Last, std.qu* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    /// <summary>
    /// Returns a default-constructed tag. The two pointers are only used to pick the overload and
    /// are never read.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag mrl(eb** a, eb** b)
    {
        std._Scalar_ptr_iterator_tag _Result = new std._Scalar_ptr_iterator_tag();
        return _Result;
    }
    internal static unsafe void mrk(eb** _First, eb** _Last, std.qu* _Al)
    {
    }
    internal static unsafe void mrm(std.qt* a, eb** _First, eb** _Last)
    {
    }
    /// <summary>
    /// Frees the block at _Ptr with delete. The element count argument is ignored.
    /// </summary>
    internal static unsafe void mrn(std.qu* a, eb** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Returns the fixed value 2^61 − 1 regardless of the argument. mrr returns the same number.
    /// </summary>
    internal static unsafe ulong mrq(std.qu* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe ulong mrr(std.qt* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe void mru(std.qt* a, eb** b, eb** e)
    {
    }
    /// <summary>
    /// Does nothing when _Ptr is null. Otherwise it copies the pointer held at _Val into *_Ptr. The
    /// flag is set only after the store completes, so the finally block frees _Ptr only if the
    /// store did not finish.
    /// </summary>
    internal static unsafe void mrv(std.qu* a, eb** _Ptr, eb** _Val)
    {
        eb** _Tmp = _Ptr;
        if (_Ptr != null)
        {
            bool _Tmp3 = false;
            try
            {
                *(eb***)_Ptr = *(eb***)_Val;
                _Tmp3 = true;
            }
            finally
            {
                if (!_Tmp3)
                {
                    delete((void*)_Tmp, (void*)_Ptr);
                }
            }
        }
    }
    /// <summary>
    /// Has the same guarded store as mrv, with _Pdest as the target and _Src as the source. A null
    /// destination is skipped entirely.
    /// </summary>
    internal static unsafe void mrw(std.qu* _Alval, eb** _Pdest, eb** _Src)
    {
        eb** _Tmp = _Pdest;
        if (_Pdest != null)
        {
            bool _Tmp4 = false;
            try
            {
                *(eb***)_Pdest = *(eb***)_Src;
                _Tmp4 = true;
            }
            finally
            {
                if (!_Tmp4)
                {
                    delete((void*)_Tmp, (void*)_Pdest);
                }
            }
        }
    }
    internal static unsafe eb** mrx(eb** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Treats a as a PInt* and lets rvy compare the two names. Its result is returned without
    /// change.
    /// </summary>
    internal static unsafe PInt.comparison msa(eb* a, PIstring* name1, PIstring* name2)
    {
        return rvy((PInt*)a, name1, name2);
    }
    internal static unsafe void msh(PIvariant** _Ptr)
    {
    }
    internal static unsafe void msi(std.ra* a, PIvariant** _Ptr)
    {
    }
    internal static unsafe void msj(std.ra* _Alval, PIvariant** _Pdest)
    {
    }
    internal static unsafe void mst(eb* a)
    {
    }
    /// <summary>
    /// Forwards obj, the status and the serializer to mth, then returns the same status pointer b.
    /// The a argument is not used.
    /// </summary>
    internal static unsafe PIstatus* mti(PIUT.rd* a, PIstatus* b, PIvariant* obj, PIUT.GenericRead* localSerializer)
    {
        mth(obj, b, localSerializer);
        return b;
    }
    /// <summary>
    /// Forwards to mtm in the same shape as mti, for the write direction, and returns b.
    /// </summary>
    internal static unsafe PIstatus* mtn(PIUT.rf* a, PIstatus* b, PIvariant* obj, PIUT.GenericWrite* localSerializer)
    {
        mtm(obj, b, localSerializer);
        return b;
    }
    /// <summary>
    /// Returns the address of the element at _Pos from the base pointer stored first in a. For
    /// example, base 0x2000 with _Pos 3 gives 0x2018. _Pos is not range-checked, so the caller must
    /// keep it inside the storage.
    /// </summary>
    internal static unsafe eb** mtu(std.qt* a, ulong _Pos)
    {
        return *(eb***)a + _Pos;
    }
    /// <summary>
    /// Calls rvv with the enum's default value, which is the member numbered 0.
    /// </summary>
    internal static unsafe void mub(PIvariant* a)
    {
        rvv(a, default(PIvariant.PIVariantType));
    }
    /// <summary>
    /// Forwards the element as an untyped pointer to the five-argument muc overload with its last
    /// flag set to true, then returns b.
    /// </summary>
    internal static unsafe PIstatus* muc(ec* a, PIstatus* b, PIvariant* elem, uint* idx)
    {
        muc(a, b, (void*)elem, idx, true);
        return b;
    }
    /// <summary>
    /// Returns the address of slot _Pos in the array whose base pointer is stored first in a. No
    /// bounds are checked.
    /// </summary>
    internal static unsafe PIvariant** muj(std.qz* a, ulong _Pos)
    {
        return *(PIvariant***)a + _Pos;
    }
    /// <summary>
    /// Treats obj as a PInt* and hands it, with the status and the serializer, to muy. Returns b.
    /// </summary>
    internal static unsafe PIstatus* muz(PIUT.ri* a, PIstatus* b, eb* obj, PIUT.GenericRead* localSerializer)
    {
        muy((PInt*)obj, b, localSerializer);
        return b;
    }
    internal static unsafe eb** tqw(std.qt* a, ulong _Pos)
    {
        return *(eb***)a + _Pos;
    }
    /// <summary>
    /// Treats obj as a PInt* for mvd, the writing counterpart of muz, and returns the caller's
    /// status pointer.
    /// </summary>
    internal static unsafe PIstatus* mve(PIUT.rk* a, PIstatus* b, eb* obj, PIUT.GenericWrite* localSerializer)
    {
        mvd((PInt*)obj, b, localSerializer);
        return b;
    }
    /// <summary>
    /// Sets the status from the name alone; a is not used. A zero string pointer counts as length 0
    /// without calling strnlen, and any other pointer is measured by strnlen with a cap of
    /// 100,000,000. Length 0 yields -12005 and any other length yields 0. The cap is below 2^32, so
    /// the (uint) cast can never turn a nonzero length into zero.
    /// </summary>
    internal static unsafe PIstatus* mwa(PInt* a, PIstatus* b, PIstring* strName)
    {
        ulong len = ((*(ulong*)strName != 0UL) ? strnlen(*(ulong*)strName, 100000000UL) : 0UL);
        if ((uint)len <= 0u)
        {
            *(int*)b = -12005;
            return b;
        }
        *(int*)b = 0;
        return b;
    }
    internal static unsafe uint** mwd(std.rt* a, ulong _Pos)
    {
        return *(uint***)a + _Pos;
    }
    internal static unsafe NameAndCode** mwf(std.ru* a, ulong _Pos)
    {
        return *(NameAndCode***)a + _Pos;
    }
    /// <summary>
    /// Has the same effect as moa: the new code overwrites the first int, and the same pointer is
    /// returned.
    /// </summary>
    internal static unsafe PIstatus* mwu(PIstatus* a, int newcode)
    {
        *(int*)a = newcode;
        return a;
    }
    internal static unsafe NameAndCode** tqz(std.ru* a, ulong _Pos)
    {
        return *(NameAndCode***)a + _Pos;
    }
    /// <summary>
    /// Hands obj to rvn untyped. The first argument plays no part.
    /// </summary>
    internal static unsafe void mxa(bq.pk* a, NameAndCode* obj)
    {
        rvn((void*)obj);
    }
    internal static unsafe NameAndCode** mxc(std.ew* a)
    {
        return *(NameAndCode***)a;
    }
    internal static unsafe NameAndCode*** mxf(NameAndCode*** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Exchanges the NameAndCode** values stored at the two addresses, using one temporary.
    /// </summary>
    internal static unsafe void mxg(NameAndCode*** _Left, NameAndCode*** _Right)
    {
        NameAndCode** _Tmp = *(NameAndCode***)_Left;
        *(NameAndCode***)_Left = *(NameAndCode***)_Right;
        *(NameAndCode***)_Right = _Tmp;
    }
    /// <summary>
    /// Returns true for any two arguments. mxj is its counterpart and returns false.
    /// </summary>
    internal static unsafe bool mxi(std.sc* a, std.sc* b)
    {
        return true;
    }
    internal static unsafe bool mxj(std.sc* _Left, std.sc* _Right)
    {
        return false;
    }
    internal static unsafe std.sc* mxk(std.ru* a, std.sc* b)
    {
        return b;
    }
    /// <summary>
    /// Copies the first stored pointer of a into b and returns b.
    /// </summary>
    internal static unsafe std.ew* mxp(std.ru* a, std.ew* b)
    {
        *(NameAndCode***)b = *(NameAndCode***)a;
        return b;
    }
    /// <summary>
    /// Moves the stored pointer forward by one NameAndCode* slot, which is eight bytes.
    /// </summary>
    internal static unsafe std.ii* mxq(std.ii* a)
    {
        *(NameAndCode***)a = *(NameAndCode***)a + 1;
        return a;
    }
    internal static unsafe std.ew* mxr(std.ew* a)
    {
        *(NameAndCode***)a = *(NameAndCode***)a + 1;
        return a;
    }
    internal static unsafe void mxs(std.ii* a, std.ii* b)
    {
    }
    /// <summary>
    /// Gives equality of the stored positions as raw 64-bit values. mxu returns the opposite
    /// result.
    /// </summary>
    internal static unsafe bool mxt(std.ii* a, std.ii* _Right)
    {
        return (*(long*)a == *(long*)_Right) ? true : false;
    }
    internal static unsafe bool mxu(std.ii* a, std.ii* _Right)
    {
        return !(*(long*)a == *(long*)_Right) ? true : false;
    }
    /// <summary>
    /// Sets the position to _Parg. The vector argument is unused.
    /// </summary>
    internal static unsafe std.ii* mxv(std.ii* a, NameAndCode** _Parg, std._Container_base0* _Pvector)
    {
        *(NameAndCode***)a = _Parg;
        return a;
    }
    internal static unsafe std.ew* mxw(std.ew* a, NameAndCode** _Parg, std._Container_base0* _Pvector)
    {
        *(NameAndCode***)a = _Parg;
        return a;
    }
    internal static unsafe NameAndCode** mxz(NameAndCode** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Always returns null.
    /// </summary>
    internal static unsafe NameAndCode** mye(NameAndCode** a)
    {
        return null;
    }
    /// <summary>
    /// Returns 2^61 − 1 whatever the argument. myl does the same.
    /// </summary>
    internal static unsafe ulong myk(std.sc* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe ulong myl(std.ru* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe void myo(std.ru* a, NameAndCode** b, NameAndCode** e)
    {
    }
    /// <summary>
    /// Skips a null target. Otherwise it stores *_Val into *_Ptr, and the finally block deletes
    /// _Ptr only if that store did not complete.
    /// </summary>
    internal static unsafe void myp(std.sc* a, NameAndCode** _Ptr, NameAndCode** _Val)
    {
        NameAndCode** _Tmp = _Ptr;
        if (_Ptr != null)
        {
            bool _Tmp2 = false;
            try
            {
                *(NameAndCode***)_Ptr = *(NameAndCode***)_Val;
                _Tmp2 = true;
            }
            finally
            {
                if (!_Tmp2)
                {
                    delete((void*)_Tmp, (void*)_Ptr);
                }
            }
        }
    }
    /// <summary>
    /// Has the same guarded copy as myp, from _Src into _Pdest.
    /// </summary>
    internal static unsafe void myq(std.sc* _Alval, NameAndCode** _Pdest, NameAndCode** _Src)
    {
        NameAndCode** _Tmp = _Pdest;
        if (_Pdest != null)
        {
            bool _Tmp3 = false;
            try
            {
                *(NameAndCode***)_Pdest = *(NameAndCode***)_Src;
                _Tmp3 = true;
            }
            finally
            {
                if (!_Tmp3)
                {
                    delete((void*)_Tmp, (void*)_Pdest);
                }
            }
        }
    }
    internal static unsafe NameAndCode** mys(NameAndCode** _Arg)
    {
        return _Arg;
    }
    internal static unsafe NameAndCode** myt(std.ii* a)
    {
        return *(NameAndCode***)a;
    }
    internal static unsafe NameAndCode** myu(std.ew* a)
    {
        return *(NameAndCode***)a;
    }
    internal static unsafe std.ru* myw(std.ru* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Runs myv with a and _Right, then returns a.
    /// </summary>
    internal static unsafe std.ru* myx(std.ru* a, std.ru* _Right)
    {
        myv(a, _Right);
        return a;
    }
    internal static unsafe std.ru* myy(std.ru* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.sc* mza(std.sc* a, std.sc* b)
    {
        return a;
    }
    internal static unsafe std.sc* mza(std.sc* a)
    {
        return a;
    }
    internal static unsafe void mzc(std.se* a)
    {
    }
    internal static unsafe void mzd(NameAndCode** _First, NameAndCode** _Last, std.sc* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    /// <summary>
    /// Builds and returns an empty tag. The pointer arguments are not read.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag mze(NameAndCode** a, NameAndCode** b)
    {
        std._Scalar_ptr_iterator_tag _Result = new std._Scalar_ptr_iterator_tag();
        return _Result;
    }
    internal static unsafe void mzd(NameAndCode** _First, NameAndCode** _Last, std.sc* _Al)
    {
    }
    internal static unsafe void mzf(std.ru* a, NameAndCode** _First, NameAndCode** _Last)
    {
    }
    /// <summary>
    /// Releases _Ptr with delete. The size argument is unused.
    /// </summary>
    internal static unsafe void mzg(std.sc* a, NameAndCode** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }
    internal static unsafe void mzl(ij* a, uint* obj, ij.ik __unnamed001)
    {
    }
    internal static unsafe void mzm(ij* a, uint* obj)
    {
    }
    /// <summary>
    /// Indexes the uint* array whose base pointer is stored first in a, with no bounds check. For
    /// example, base 0x3000 and _Pos 2 give 0x3010.
    /// </summary>
    internal static unsafe uint** tqy(std.rt* a, ulong _Pos)
    {
        return *(uint***)a + _Pos;
    }
    /// <summary>
    /// Passes obj to rvn untyped.
    /// </summary>
    internal static unsafe void mzn(bq.pl* a, uint* obj)
    {
        rvn((void*)obj);
    }
    internal static unsafe uint** mzp(std.ey* a)
    {
        return *(uint***)a;
    }
    internal static unsafe uint*** mzs(uint*** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Swaps the uint** pointers at the two locations.
    /// </summary>
    internal static unsafe void mzt(uint*** _Left, uint*** _Right)
    {
        uint** _Tmp = *(uint***)_Left;
        *(uint***)_Left = *(uint***)_Right;
        *(uint***)_Right = _Tmp;
    }
    /// <summary>
    /// Returns true unconditionally. mzw returns false unconditionally.
    /// </summary>
    internal static unsafe bool mzv(std.sf* a, std.sf* b)
    {
        return true;
    }
    internal static unsafe bool mzw(std.sf* _Left, std.sf* _Right)
    {
        return false;
    }
    internal static unsafe std.sf* mzx(std.rt* a, std.sf* b)
    {
        return b;
    }
    /// <summary>
    /// Copies a's first pointer into b and returns b.
    /// </summary>
    internal static unsafe std.ey* nac(std.rt* a, std.ey* b)
    {
        *(uint***)b = *(uint***)a;
        return b;
    }
    /// <summary>
    /// Steps the stored uint* position forward by one eight-byte slot.
    /// </summary>
    internal static unsafe std.im* nad(std.im* a)
    {
        *(uint***)a = *(uint***)a + 1;
        return a;
    }
    internal static unsafe std.ey* nae(std.ey* a)
    {
        *(uint***)a = *(uint***)a + 1;
        return a;
    }
    internal static unsafe void naf(std.im* a, std.im* b)
    {
    }
    /// <summary>
    /// Tests whether the two stored positions are equal as 64-bit values. nah negates the result.
    /// </summary>
    internal static unsafe bool nag(std.im* a, std.im* _Right)
    {
        return (*(long*)a == *(long*)_Right) ? true : false;
    }
    internal static unsafe bool nah(std.im* a, std.im* _Right)
    {
        return !(*(long*)a == *(long*)_Right) ? true : false;
    }
    /// <summary>
    /// Sets the position to _Parg and ignores _Pvector.
    /// </summary>
    internal static unsafe std.im* nai(std.im* a, uint** _Parg, std._Container_base0* _Pvector)
    {
        *(uint***)a = _Parg;
        return a;
    }
    internal static unsafe std.ey* naj(std.ey* a, uint** _Parg, std._Container_base0* _Pvector)
    {
        *(uint***)a = _Parg;
        return a;
    }
    internal static unsafe uint** nam(uint** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Always returns null.
    /// </summary>
    internal static unsafe uint** nar(uint** a)
    {
        return null;
    }
    /// <summary>
    /// Returns the fixed cap 2^61 − 1, as nay does.
    /// </summary>
    internal static unsafe ulong nax(std.sf* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe ulong nay(std.rt* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe void nbb(std.rt* a, uint** b, uint** e)
    {
    }
    /// <summary>
    /// When _Ptr is non-null it copies *_Val into it. The cleanup delete runs only if the copy did
    /// not finish.
    /// </summary>
    internal static unsafe void nbc(std.sf* a, uint** _Ptr, uint** _Val)
    {
        uint** _Tmp = _Ptr;
        if (_Ptr != null)
        {
            bool _Tmp2 = false;
            try
            {
                *(uint***)_Ptr = *(uint***)_Val;
                _Tmp2 = true;
            }
            finally
            {
                if (!_Tmp2)
                {
                    delete((void*)_Tmp, (void*)_Ptr);
                }
            }
        }
    }
    /// <summary>
    /// Has the same guarded copy as nbc, with _Pdest as the target.
    /// </summary>
    internal static unsafe void nbd(std.sf* _Alval, uint** _Pdest, uint** _Src)
    {
        uint** _Tmp = _Pdest;
        if (_Pdest != null)
        {
            bool _Tmp3 = false;
            try
            {
                *(uint***)_Pdest = *(uint***)_Src;
                _Tmp3 = true;
            }
            finally
            {
                if (!_Tmp3)
                {
                    delete((void*)_Tmp, (void*)_Pdest);
                }
            }
        }
    }
    internal static unsafe uint** nbf(uint** _Arg)
    {
        return _Arg;
    }
    internal static unsafe uint** nbg(std.im* a)
    {
        return *(uint***)a;
    }
    internal static unsafe uint** nbh(std.ey* a)
    {
        return *(uint***)a;
    }
    internal static unsafe std.rt* nbj(std.rt* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Delegates to nbi with a and _Right, then returns a for chaining.
    /// </summary>
    internal static unsafe std.rt* nbk(std.rt* a, std.rt* _Right)
    {
        nbi(a, _Right);
        return a;
    }
    internal static unsafe std.rt* nbl(std.rt* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.sf* nbn(std.sf* a, std.sf* b)
    {
        return a;
    }
    internal static unsafe std.sf* nbn(std.sf* a)
    {
        return a;
    }
    internal static unsafe void nbp(std.sh* a)
    {
    }
    internal static unsafe void nbq(uint** _First, uint** _Last, std.sf* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    /// <summary>
    /// Returns a new default tag. Neither pointer is used.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag nbr(uint** a, uint** b)
    {
        std._Scalar_ptr_iterator_tag _Result = new std._Scalar_ptr_iterator_tag();
        return _Result;
    }
    internal static unsafe void nbq(uint** _First, uint** _Last, std.sf* _Al)
    {
    }
    internal static unsafe void nbs(std.rt* a, uint** _First, uint** _Last)
    {
    }
    /// <summary>
    /// Deletes _Ptr. The count parameter is ignored.
    /// </summary>
    internal static unsafe void nbt(std.sf* a, uint** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }
    internal static unsafe void nbz(PIdig* a)
    {
    }
    /// <summary>
    /// Calls rwf with the flag false.
    /// </summary>
    internal static unsafe void nca(PIvalue* a)
    {
        rwf(a, false);
    }
    /// <summary>
    /// Treats the event pointer as a PIvalue* when passing it to rwf with false.
    /// </summary>
    internal static unsafe void ncb(PIevent* a)
    {
        rwf((PIvalue*)a, false);
    }
    /// <summary>
    /// Ignores a and the tag and sends obj, as a PIvalue*, to rwf with false.
    /// </summary>
    internal static unsafe void ncc(lg* a, PIevent* obj, lg.li __unnamed001)
    {
        rwf((PIvalue*)obj, false);
    }
    internal static unsafe void ncd(lg* a, PIevent* obj)
    {
        rwf((PIvalue*)obj, false);
    }
    /// <summary>
    /// Returns the PIevent* slot at _Pos from the base pointer held first in a. The index is not
    /// checked.
    /// </summary>
    internal static unsafe PIevent** nce(std.si* a, ulong _Pos)
    {
        return *(PIevent***)a + _Pos;
    }
    /// <summary>
    /// Passes obj to rvn untyped.
    /// </summary>
    internal static unsafe void ncf(bq.qb* a, PIevent* obj)
    {
        rvn((void*)obj);
    }
    internal static unsafe PIevent** nch(std.it* a)
    {
        return *(PIevent***)a;
    }
    internal static unsafe PIevent*** nck(PIevent*** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Swaps the PIevent** values held at _Left and _Right.
    /// </summary>
    internal static unsafe void ncl(PIevent*** _Left, PIevent*** _Right)
    {
        PIevent** _Tmp = *(PIevent***)_Left;
        *(PIevent***)_Left = *(PIevent***)_Right;
        *(PIevent***)_Right = _Tmp;
    }
    /// <summary>
    /// Returns true for any arguments. nco below always returns false.
    /// </summary>
    internal static unsafe bool ncn(std.sj* a, std.sj* b)
    {
        return true;
    }
    internal static unsafe bool nco(std.sj* _Left, std.sj* _Right)
    {
        return false;
    }
    internal static unsafe std.sj* ncp(std.si* a, std.sj* b)
    {
        return b;
    }
    /// <summary>
    /// Copies the first pointer of a into b and returns b.
    /// </summary>
    internal static unsafe std.it* ncu(std.si* a, std.it* b)
    {
        *(PIevent***)b = *(PIevent***)a;
        return b;
    }
    /// <summary>
    /// Advances the stored PIevent* position by one slot, which is eight bytes.
    /// </summary>
    internal static unsafe std.lj* ncv(std.lj* a)
    {
        *(PIevent***)a = *(PIevent***)a + 1;
        return a;
    }
    internal static unsafe std.it* ncw(std.it* a)
    {
        *(PIevent***)a = *(PIevent***)a + 1;
        return a;
    }
    internal static unsafe void ncx(std.lj* a, std.lj* b)
    {
    }
    /// <summary>
    /// Compares the stored positions as 64-bit integers. ncz is its negation.
    /// </summary>
    internal static unsafe bool ncy(std.lj* a, std.lj* _Right)
    {
        return (*(long*)a == *(long*)_Right) ? true : false;
    }
    internal static unsafe bool ncz(std.lj* a, std.lj* _Right)
    {
        return !(*(long*)a == *(long*)_Right) ? true : false;
    }
    /// <summary>
    /// Stores _Parg as the position. _Pvector is not read.
    /// </summary>
    internal static unsafe std.lj* nda(std.lj* a, PIevent** _Parg, std._Container_base0* _Pvector)
    {
        *(PIevent***)a = _Parg;
        return a;
    }
    internal static unsafe std.it* ndb(std.it* a, PIevent** _Parg, std._Container_base0* _Pvector)
    {
        *(PIevent***)a = _Parg;
        return a;
    }
    internal static unsafe PIevent** nde(PIevent** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Returns null regardless of input.
    /// </summary>
    internal static unsafe PIevent** ndj(PIevent** a)
    {
        return null;
    }
    /// <summary>
    /// Returns 2^61 − 1. ndq returns the same value.
    /// </summary>
    internal static unsafe ulong ndp(std.sj* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe ulong ndq(std.si* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe void ndt(std.si* a, PIevent** b, PIevent** e)
    {
    }
    /// <summary>
    /// Does nothing for a null _Ptr. Otherwise it copies *_Val there, and the finally block deletes
    /// _Ptr only if the copy was interrupted.
    /// </summary>
    internal static unsafe void ndu(std.sj* a, PIevent** _Ptr, PIevent** _Val)
    {
        PIevent** _Tmp = _Ptr;
        if (_Ptr != null)
        {
            bool _Tmp2 = false;
            try
            {
                *(PIevent***)_Ptr = *(PIevent***)_Val;
                _Tmp2 = true;
            }
            finally
            {
                if (!_Tmp2)
                {
                    delete((void*)_Tmp, (void*)_Ptr);
                }
            }
        }
    }
    /// <summary>
    /// Has the same guarded copy as ndu, from _Src to _Pdest.
    /// </summary>
    internal static unsafe void ndv(std.sj* _Alval, PIevent** _Pdest, PIevent** _Src)
    {
        PIevent** _Tmp = _Pdest;
        if (_Pdest != null)
        {
            bool _Tmp3 = false;
            try
            {
                *(PIevent***)_Pdest = *(PIevent***)_Src;
                _Tmp3 = true;
            }
            finally
            {
                if (!_Tmp3)
                {
                    delete((void*)_Tmp, (void*)_Pdest);
                }
            }
        }
    }
    internal static unsafe PIevent** ndx(PIevent** _Arg)
    {
        return _Arg;
    }
    internal static unsafe PIevent** ndy(std.lj* a)
    {
        return *(PIevent***)a;
    }
    internal static unsafe PIevent** ndz(std.it* a)
    {
        return *(PIevent***)a;
    }
    internal static unsafe std.si* neb(std.si* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Runs nea with both arguments and returns a.
    /// </summary>
    internal static unsafe std.si* nec(std.si* a, std.si* _Right)
    {
        nea(a, _Right);
        return a;
    }
    internal static unsafe std.si* ned(std.si* _Arg)
    {
        return _Arg;
    }
    internal static unsafe std.sj* nef(std.sj* a, std.sj* b)
    {
        return a;
    }
    internal static unsafe std.sj* nef(std.sj* a)
    {
        return a;
    }
    internal static unsafe void neh(std.sl* a)
    {
    }
    internal static unsafe void nei(PIevent** _First, PIevent** _Last, std.sj* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    /// <summary>
    /// Returns an empty tag. The pointers only select the overload.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag nej(PIevent** a, PIevent** b)
    {
        std._Scalar_ptr_iterator_tag _Result = new std._Scalar_ptr_iterator_tag();
        return _Result;
    }
    internal static unsafe void nei(PIevent** _First, PIevent** _Last, std.sj* _Al)
    {
    }
    internal static unsafe void nek(std.si* a, PIevent** _First, PIevent** _Last)
    {
    }
    /// <summary>
    /// Frees _Ptr with delete. The count is not used.
    /// </summary>
    internal static unsafe void nel(std.sj* a, PIevent** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Ignores a and the tag and calls rwg on obj.
    /// </summary>
    internal static unsafe void neq(ec* a, PIvariant* obj, ec.ee __unnamed001)
    {
        rwg(obj);
    }
    internal static unsafe void ner(ec* a, PIvariant* obj)
    {
        rwg(obj);
    }
    /// <summary>
    /// Computes the slot address at _Pos in the PIvariant* array whose base pointer is stored first
    /// in a, with no bounds check.
    /// </summary>
    internal static unsafe PIvariant** tqx(std.qz* a, ulong _Pos)
    {
        return *(PIvariant***)a + _Pos;
    }
    /// <summary>
    /// Gives obj to rvn untyped.
    /// </summary>
    internal static unsafe void nes(bq.po* a, PIvariant* obj)
    {
        rvn((void*)obj);
    }
    internal static unsafe PIvariant** neu(std.fk* a)
    {
        return *(PIvariant***)a;
    }
    internal static unsafe PIvariant*** ney(PIvariant*** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Swaps the PIvariant** pointers stored at the two addresses.
    /// </summary>
    internal static unsafe void nez(PIvariant*** _Left, PIvariant*** _Right)
    {
        PIvariant** _Tmp = *(PIvariant***)_Left;
        *(PIvariant***)_Left = *(PIvariant***)_Right;
        *(PIvariant***)_Right = _Tmp;
    }
    /// <summary>
    /// Always returns true. nfc always returns false.
    /// </summary>
    internal static unsafe bool nfb(std.ra* a, std.ra* b)
    {
        return true;
    }
    internal static unsafe bool nfc(std.ra* _Left, std.ra* _Right)
    {
        return false;
    }
    internal static unsafe std.ra* nfd(std.qz* a, std.ra* b)
    {
        return b;
    }
    /// <summary>
    /// Copies a's leading pointer into b and returns b.
    /// </summary>
    internal static unsafe std.fk* nfi(std.qz* a, std.fk* b)
    {
        *(PIvariant***)b = *(PIvariant***)a;
        return b;
    }
    /// <summary>
    /// Moves the stored PIvariant* position forward by one eight-byte slot.
    /// </summary>
    internal static unsafe std.iq* nfj(std.iq* a)
    {
        *(PIvariant***)a = *(PIvariant***)a + 1;
        return a;
    }
    internal static unsafe std.fk* nfk(std.fk* a)
    {
        *(PIvariant***)a = *(PIvariant***)a + 1;
        return a;
    }
    internal static unsafe void nfl(std.iq* a, std.iq* b)
    {
    }
    /// <summary>
    /// Tests the two stored positions for equality as raw 64-bit values. nfn is the negated form.
    /// </summary>
    internal static unsafe bool nfm(std.iq* a, std.iq* _Right)
    {
        return (*(long*)a == *(long*)_Right) ? true : false;
    }
    internal static unsafe bool nfn(std.iq* a, std.iq* _Right)
    {
        return !(*(long*)a == *(long*)_Right) ? true : false;
    }
    /// <summary>
    /// Sets the position to _Parg. The vector pointer is ignored.
    /// </summary>
    internal static unsafe std.iq* nfo(std.iq* a, PIvariant** _Parg, std._Container_base0* _Pvector)
    {
        *(PIvariant***)a = _Parg;
        return a;
    }
    internal static unsafe std.fk* nfp(std.fk* a, PIvariant** _Parg, std._Container_base0* _Pvector)
    {
        *(PIvariant***)a = _Parg;
        return a;
    }
    internal static unsafe PIvariant** nfs(PIvariant** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Returns null for any argument.
    /// </summary>
    internal static unsafe PIvariant** nfx(PIvariant** a)
    {
        return null;
    }
    /// <summary>
    /// Returns the constant 2^61 − 1 without reading a. nge does the same.
    /// </summary>
    internal static unsafe ulong ngd(std.ra* a)
    {
        return 2305843009213693951UL;
    }
    internal static unsafe ulong nge(std.qz* a)
    {
        return 2305843009213693951UL;
    }
}
