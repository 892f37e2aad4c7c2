/*
 * Low-level helpers that stand in for native container, iterator, string and bit-field operations
 * over raw pointers into unmanaged memory. Most helpers read or write the first pointer-sized or
 * int-sized slot of the object passed as self, so iterators, vectors and list nodes share one
 * layout convention: the node or element address lives at offset 0. Tree-style node iterators
 * reach their payload 24 bytes past the node address, and several wrappers only forward to rvn,
 * delete or the thread pool. GCHandle helpers let unmanaged structs keep managed byte arrays and
 * streams reachable, and PIdig helpers pack and test bit fields inside one 32-bit word.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

using OSIsoft.PI.Net;
using std;

internal partial class Module1
{
    /// <summary>
    /// Stores the element address in the iterator's first pointer slot and returns self; _Pvector
    /// is not read, so the iterator holds only the raw address that plo and plp read back.
    /// </summary>
    internal static unsafe fp* plm(fp* self, PIvalue** _Parg, _Container_base0* _Pvector)
    {
        *(PIvalue***)self = _Parg;
        return self;
    }

    internal static unsafe PIvalue** plo(iu* self)
    {
        return *(PIvalue***)self;
    }

    internal static unsafe PIvalue** plp(fp* self)
    {
        return *(PIvalue***)self;
    }

    internal static unsafe ayp* plr(ayp* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Delegates the member copy to plq and returns self so that assignments can be chained.
    /// </summary>
    internal static unsafe ayp* pls(ayp* self, ayp* _Right)
    {
        plq(self, _Right);
        return self;
    }

    internal static unsafe ayp* plt(ayp* _Arg)
    {
        return _Arg;
    }

    [SpecialName]
    internal static unsafe azc* plv(azc* self, azc* other)
    {
        return self;
    }

    internal static unsafe azc* plv(azc* self)
    {
        return self;
    }

    internal static unsafe void plx(bdf* self) { }

    internal static unsafe PIvalue** pmc(PIvalue** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Ignores its argument and returns a null pointer in every case.
    /// </summary>
    internal static unsafe PIvalue** pmh(PIvalue** self)
    {
        return (PIvalue**)0;
    }

    internal static unsafe void pmk(PIvalue** _First, PIvalue** _Last, azc* _Al, _Scalar_ptr_iterator_tag __unnamed003) { }

    internal static unsafe _Scalar_ptr_iterator_tag pml(PIvalue** first, PIvalue** last)
    {
        _Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
        return tag;
    }

    internal static unsafe void pmk(PIvalue** _First, PIvalue** _Last, azc* _Al) { }

    internal static unsafe void pmm(ayp* self, PIvalue** _First, PIvalue** _Last) { }

    /// <summary>
    /// Releases the element block with delete; the count argument is not read, so a block of any
    /// size is freed the same way.
    /// </summary>
    internal static unsafe void pmn(azc* self, PIvalue** _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Returns the fixed value 2^61−1 whatever object is passed; pmr returns the same value for the
    /// vector type.
    /// </summary>
    internal static unsafe ulong pmq(azc* self)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe ulong pmr(ayp* self)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe void pmu(ayp* self, PIvalue** first, PIvalue** last) { }

    /// <summary>
    /// Copies the pointer held at _Val into the slot at _Ptr. A null _Ptr returns at once with
    /// nothing written. Because constructed is set on both normal paths before the finally block
    /// runs, delete is reached only when the assignment itself throws, and then it frees the
    /// destination slot.
    /// </summary>
    internal static unsafe void pmv(azc* self, PIvalue** _Ptr, PIvalue** _Val)
    {
        PIvalue** _Pdest = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            *_Ptr = *_Val;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Pdest, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same copy-with-cleanup pattern as pmv, taking the allocator first: a null destination writes
    /// nothing, and target is deleted only if copying *_Src throws before constructed is set.
    /// </summary>
    internal static unsafe void pmw(azc* _Alval, PIvalue** _Pdest, PIvalue** _Src)
    {
        PIvalue** target = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
                return;
            }
            *_Pdest = *_Src;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Pdest);
            }
        }
    }

    internal static unsafe PIvalue** pmx(PIvalue** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Indexes from the vector's base pointer stored at offset 0 with no bounds check; _Pos 3
    /// yields the base address plus three pointer widths.
    /// </summary>
    internal static unsafe PIvalue** trn(ayp* self, ulong _Pos)
    {
        return *(PIvalue***)self + _Pos;
    }

    /// <summary>
    /// Each wrapper of this shape ignores self and hands the object's address to rvn, so the
    /// element type changes nothing in what happens.
    /// </summary>
    internal static unsafe void pnc(am.awd* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void png(am.awm* self, PIevent* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Reads the first 8 bytes of the serializer as a long, passes it to oar, and keeps only the
    /// low 8 bits of the result as a signed byte; pnt and poj do the same through a second self
    /// argument.
    /// </summary>
    internal static unsafe void pnl(byte* obj, PIUT.asy* istr)
    {
        *(sbyte*)obj = (sbyte)oar(*(long*)istr);
    }

    internal static unsafe void pnt(PIUT._piut_activate_impl.bfu* self, byte* obj, PIUT.asy* serializer)
    {
        *(sbyte*)obj = (sbyte)oar(*(long*)serializer);
    }

    internal static unsafe void poj(PIUT.bgj* self, byte* obj, PIUT.asy* localSerializer)
    {
        *(sbyte*)obj = (sbyte)oar(*(long*)localSerializer);
    }

    /// <summary>
    /// Turns a native narrow string into a managed string. A null character pointer throws
    /// ArgumentNullException instead of yielding null or empty.
    /// </summary>
    internal static unsafe string poo(PIstring* _from_obj)
    {
        sbyte* text = *(sbyte**)_from_obj;
        if (text == null)
        {
            throw new ArgumentNullException("NULLPTR is not supported for this conversion.");
        }
        // strnlen stops at 100000000 bytes, so the length always fits in uint and the cast on the
        // next line loses nothing.
        ulong _Len = strnlen(text, 100000000ul);
        if ((uint)_Len == 0u)
        {
            return string.Empty;
        }
        else
        {
            // A zero-length native string was already mapped to string.Empty above, so this path
            // runs only when at least one character precedes the terminator.
            return new string(*(sbyte**)_from_obj);
        }
    }

    internal static unsafe void pop(ae.beq* self, PIstring* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void poq(ae.bfr* self, eb* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong pox(PIstringW* self)
    {
        return (ulong)(*(long*)self);
    }

    /// <summary>
    /// Null-safe bounded length: a null pointer gives 0 and otherwise the scan stops at 100000000
    /// bytes; pxi, pzz, qcq, qem, qex and qfg repeat this exactly.
    /// </summary>
    internal static unsafe ulong ppa(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    internal static unsafe void ppb(ae.beo* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void ppc(ae.bep* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void ppd(ae.bes* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Runs pph on the singleton storage and returns the same pointer so the call can be used as an
    /// expression.
    /// </summary>
    internal static unsafe SessionManagerSingleton* ppg(SessionManagerSingleton* self)
    {
        pph(self);
        return self;
    }

    /// <summary>
    /// Queues SessionManagerSingletonHelper.OnShutdown on the thread pool with the session id boxed
    /// as state; UnsafeQueueUserWorkItem does not carry the caller's execution context, and the
    /// call returns before the callback runs.
    /// </summary>
    internal static void ppl(uint sessionID)
    {
        ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(SessionManagerSingletonHelper.OnShutdown), sessionID);
    }

    internal static unsafe void ppm(int handle)
    {
        ppw(iwz, handle);
    }

    /// <summary>
    /// Packs session id, code and table into a BroadcastHandle, in that constructor order, and
    /// queues OnBroadcast on the thread pool so the caller does not wait for delivery.
    /// </summary>
    internal static unsafe void ppo(uint code, uint sessionID, eb* table)
    {
        BroadcastHandle handle = new BroadcastHandle(sessionID, code, table);
        ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(SessionManagerSingletonHelper.OnBroadcast), handle);
    }

    /// <summary>
    /// Note the swapped order: code is passed before sessionID to pqb, and both uint values are
    /// cast unchecked to int, so values above int.MaxValue arrive negative.
    /// </summary>
    internal static unsafe void ppp(uint sessionID, uint code, eb* table)
    {
        pqb(iwy, (int)code, (int)sessionID, table);
    }

    internal static unsafe void ppq(int handle)
    {
        pqa(iwy, handle);
    }

    /// <summary>
    /// Calls ppx on iwz for the id before saa builds the status from the long at ixi, so that step
    /// always precedes status construction.
    /// </summary>
    internal static unsafe PIstatus* pps(PIstatus* self, int id, int* contextID, [MarshalAs(UnmanagedType.U1)] bool haveLock)
    {
        ppx(iwz, id, 0);
        saa(*(long*)ixi, self, id, contextID, haveLock);
        return self;
    }

    internal static unsafe void pqc(bhy* self)
    {
        pqg((bib*)self);
    }

    internal static unsafe void pqd(bhz* self)
    {
        pqn((bie*)self);
    }

    /// <summary>
    /// Treats the node address at offset 0 as a 64-bit integer and adds 24 bytes, so each node's
    /// payload sits 24 bytes past its start; psw and ptk compute the same address.
    /// </summary>
    internal static unsafe bih* pqu(bic* self)
    {
        return (bih*)(*(long*)self + 24L);
    }

    /// <summary>
    /// Two iterators are equal exactly when they hold the same node address; the payload is never
    /// compared. pqx is the negation.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool pqw(bhs* self, bhs* _Right)
    {
        return (*(bin**)self == *(bin**)_Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool pqx(bhs* self, bhs* _Right)
    {
        return (*(bin**)self != *(bin**)_Right);
    }

    internal static unsafe bij* pra(bif* self)
    {
        return (bij*)(*(long*)self + 24L);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool prc(bht* self, bht* _Right)
    {
        return (*(bit**)self == *(bit**)_Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool prd(bht* self, bht* _Right)
    {
        return (*(bit**)self != *(bit**)_Right);
    }

    /// <summary>
    /// Looks up _Keyval through ptf and stores the returned node address into result's first slot,
    /// producing an iterator positioned there.
    /// </summary>
    internal static unsafe bic* prh(bib* self, bic* result, int* _Keyval)
    {
        *(bin**)result = ptf(self, _Keyval);
        return result;
    }

    internal static unsafe bin._Node** prs(bin._Node* _Pnode)
    {
        return (bin._Node**)_Pnode;
    }

    internal static unsafe bik* pry(bik* self)
    {
        return self;
    }

    /// <summary>
    /// Key ordering by plain signed int comparison: -1 sorts before 0, and equal keys return false
    /// both ways.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool prz(bhu* self, int* _Left, int* _Right)
    {
        return (*_Left < *_Right);
    }

    internal static unsafe void psa(bip* self, bin._Node* _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Same lookup as prh for the second list family: pth finds the node and the address becomes
    /// the iterator stored in result.
    /// </summary>
    internal static unsafe bif* psc(bie* self, bif* result, int* _Keyval)
    {
        *(bit**)result = pth(self, _Keyval);
        return result;
    }

    internal static unsafe bit._Node** psn(bit._Node* _Pnode)
    {
        return (bit._Node**)_Pnode;
    }

    internal static unsafe biq* pst(biq* self)
    {
        return self;
    }

    internal static unsafe void psu(biv* self, bit._Node* _Ptr, ulong __unnamed001)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Positions an iterator by storing _Pnode in its first slot; _Plist is not read, so the
    /// iterator is bound to no container.
    /// </summary>
    internal static unsafe bic* psv(bic* self, bin._Node* _Pnode, bio* _Plist)
    {
        *(bin._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bih* psw(bic* self)
    {
        return (bih*)(*(long*)self + 24L);
    }

    /// <summary>
    /// Steps the iterator through ptl on the same memory, viewed as the base iterator type, and
    /// returns self so the stepped iterator can be used directly.
    /// </summary>
    internal static unsafe bic* pqv(bic* self)
    {
        ptl((biw*)self);
        return self;
    }

    internal static unsafe bhs* psx(bhs* self)
    {
        ptl((biw*)self);
        return self;
    }

    internal static unsafe bin._Node* psy(biw* self)
    {
        return *(bin._Node**)self;
    }

    internal static unsafe bif* pta(bif* self, bit._Node* _Pnode, biu* _Plist)
    {
        *(bit._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bij* ptb(bif* self)
    {
        return (bij*)(*(long*)self + 24L);
    }

    internal static unsafe bif* prb(bif* self)
    {
        ptp((bix*)self);
        return self;
    }

    internal static unsafe bht* ptc(bht* self)
    {
        ptp((bix*)self);
        return self;
    }

    internal static unsafe bit._Node* ptd(bix* self)
    {
        return *(bit._Node**)self;
    }

    [SpecialName]
    internal static unsafe bik* pry(bik* self, bik* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe biq* pst(biq* self, biq* other)
    {
        return self;
    }

    internal static unsafe bhs* ptj(bhs* self, bin._Node* _Pnode, bio* _Plist)
    {
        *(bin._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bih* ptk(bhs* self)
    {
        return (bih*)(*(long*)self + 24L);
    }

    internal static unsafe bht* ptn(bht* self, bit._Node* _Pnode, biu* _Plist)
    {
        *(bit._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bij* pto(bht* self)
    {
        return (bij*)(*(long*)self + 24L);
    }

    /// <summary>
    /// Copies *_Parg into a local and returns self; nothing is written into the node list.
    /// </summary>
    internal static unsafe bin* ptt(bin* self, bhu* _Parg, bik* _Al)
    {
        bhu _Arg = *_Parg;
        return self;
    }

    internal static unsafe bit* ptw(bit* self, bhu* _Parg, biq* _Al)
    {
        bhu _Arg = *_Parg;
        return self;
    }

    internal static unsafe biw* pty(biw* self, bin._Node* _Pnode, bio* _Plist)
    {
        *(bin._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bix* ptz(bix* self, bit._Node* _Pnode, biu* _Plist)
    {
        *(bit._Node**)self = _Pnode;
        return self;
    }

    internal static unsafe bja* pub(bja* self, bhu _Parg)
    {
        return self;
    }

    internal static unsafe bjb* pud(bjb* self, bhu _Parg)
    {
        return self;
    }

    /// <summary>
    /// Converts _Val into a node through pvp, then lets pus insert it at _Where and fill result;
    /// the insert happens only after the node exists.
    /// </summary>
    internal static unsafe bic* pue(bib* self, bic* result, bhs _Where, bih* _Val)
    {
        pus(self, result, _Where, pvp((bio*)self, _Val));
        return result;
    }

    internal static unsafe bih* puf(bih* _Val)
    {
        return _Val;
    }

    internal static unsafe void pug(bik* _Alval, bih* _Pdest) { }

    /// <summary>
    /// Mirrors pue for the second list family, using pvr to build the node and puu to link it at
    /// _Where.
    /// </summary>
    internal static unsafe bif* puh(bie* self, bif* result, bht _Where, bij* _Val)
    {
        puu(self, result, _Where, pvr((biu*)self, _Val));
        return result;
    }

    internal static unsafe bij* pui(bij* _Val)
    {
        return _Val;
    }

    internal static unsafe void puj(biq* _Alval, bij* _Pdest) { }

    /// <summary>
    /// The payload pointer is reinterpreted as an int pointer, so the int key is the payload's
    /// first field.
    /// </summary>
    internal static unsafe int* puk(bih* _Val)
    {
        return (int*)_Val;
    }

    internal static unsafe int* pul(bij* _Val)
    {
        return (int*)_Val;
    }

    internal static unsafe bia** pum(bia** _Arg)
    {
        return _Arg;
    }

    internal static unsafe bid** pun(bid** _Arg)
    {
        return _Arg;
    }

    internal static unsafe bip* puo(bip* self, bik* other)
    {
        return self;
    }

    internal static unsafe biv* puq(biv* self, biq* other)
    {
        return self;
    }

    internal static unsafe void put(bik* self, bih* _Ptr) { }

    internal static unsafe void puv(biq* self, bij* _Ptr) { }

    /// <summary>
    /// Default iterator construction: clears the node slot to null, which no valid node address
    /// equals.
    /// </summary>
    internal static unsafe bhs* ptj(bhs* self)
    {
        *(bin**)self = (bin*)0;
        return self;
    }

    /// <summary>
    /// Steps the iterator through pvf and returns self.
    /// </summary>
    internal static unsafe bhs* pva(bhs* self)
    {
        pvf((biw*)self);
        return self;
    }

    internal static unsafe bht* ptn(bht* self)
    {
        *(bit**)self = (bit*)0;
        return self;
    }

    internal static unsafe bht* pvb(bht* self)
    {
        pvh((bix*)self);
        return self;
    }

    /// <summary>
    /// Returns the fixed value 2^60−1 whatever list is passed; pvd, pvk and pvl return the same
    /// value.
    /// </summary>
    internal static unsafe ulong pvc(bib* self)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe ulong pvd(bie* self)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe bic* pve(bic* self)
    {
        pvf((biw*)self);
        return self;
    }

    internal static unsafe biw* pty(biw* self)
    {
        *(bin**)self = (bin*)0;
        return self;
    }

    internal static unsafe bif* pvg(bif* self)
    {
        pvh((bix*)self);
        return self;
    }

    internal static unsafe bix* ptz(bix* self)
    {
        *(bit**)self = (bit*)0;
        return self;
    }

    internal static unsafe ulong pvk(bik* self)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe ulong pvl(biq* self)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe bih* pvo(bih* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bij* pvq(bij* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void pvs(bih* _Ptr) { }

    internal static unsafe void pvt(bij* _Ptr) { }

    internal static unsafe bic* pvw(bic* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bif* pvx(bif* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bic* pwc(bic* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bif* pwe(bif* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* pwk(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bia** pwl(bia** _Arg)
    {
        return _Arg;
    }

    internal static unsafe bid** pwm(bid** _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* pwn(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bool* pwo(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bool* pwp(bool* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte* pwq(sbyte* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Swaps the two bytes in place through a temporary; passing the same pointer twice leaves the
    /// byte unchanged.
    /// </summary>
    internal static unsafe void pwr(sbyte* _Left, sbyte* _Right)
    {
        sbyte _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe void pxf(aj.bgm* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void pxg(aj.bgn* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void pxh(aj.bgq* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong pxi(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    /// <summary>
    /// Allocates a GCHandle with no target and stores its pointer at offset 0; pxp and pxq convert
    /// that pointer back into a GCHandle, so this must run before either of them.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ahn* pxo(ahn* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = value.ToPointer();
        return self;
    }

    /// <summary>
    /// Points the handle created by pxo at t, keeping the array reachable for the lifetime of the
    /// handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ahn* pxp(ahn* self, byte[] t)
    {
        IntPtr value = new IntPtr(*(void**)self);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Casts the handle's target back to byte[]; this returns null if pxp has not yet been called.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe byte[] pxq(ahn* self)
    {
        IntPtr value = new IntPtr(*(void**)self);
        GCHandle gCHandle = (GCHandle)value;
        return (byte[])gCHandle.Target;
    }

    /// <summary>
    /// The MemoryStream counterpart of pxo: a target-less handle stored at offset 0 for pxs and pxt
    /// to use afterwards.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe aho* pxr(aho* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = value.ToPointer();
        return self;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aho* pxs(aho* self, MemoryStream t)
    {
        IntPtr value = new IntPtr(*(void**)self);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return self;
    }

    [SecuritySafeCritical]
    internal static unsafe MemoryStream pxt(aho* self)
    {
        IntPtr value = new IntPtr(*(void**)self);
        GCHandle gCHandle = (GCHandle)value;
        return (MemoryStream)gCHandle.Target;
    }

    /// <summary>
    /// Casting through byte zero-extends the character, so sbyte -56 becomes 200 rather than a
    /// negative int.
    /// </summary>
    internal static unsafe int pxu(sbyte* _Ch)
    {
        return (byte)(*_Ch);
    }

    /// <summary>
    /// Maps -1 to 0 and returns every other value unchanged.
    /// </summary>
    internal static unsafe int pxv(int* _Meta)
    {
        if ((*_Meta) == -1)
        {
            return 0;
        }
        return (*_Meta);
    }

    /// <summary>
    /// Keeps only the low 8 bits as a signed byte: 300 becomes 44, and -1 stays -1.
    /// </summary>
    internal static unsafe sbyte pxw(int* _Meta)
    {
        return (sbyte)(*_Meta);
    }

    internal static unsafe ulong pzz(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    /// <summary>
    /// Always runs oeg first; only when bit 0 of flags is set is the memory freed with delete. The
    /// returned pointer equals self in both cases and must not be used after a delete.
    /// </summary>
    internal static unsafe void* qcd(PIbookmark* self, uint flags)
    {
        oeg((dx*)self);
        if ((flags & 1) != 0)
        {
            delete((void*)self);
        }
        return (void*)self;
    }

    internal static unsafe void qce(PIbookmark* self)
    {
        oeg((dx*)self);
    }

    internal static unsafe void qcf(aa.brb* self, eb* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qcg(aa.bqf* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qch(aa.bpy* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qci(aa.bpz* self, uint* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Reads the first int field and returns it reinterpreted as uint.
    /// </summary>
    internal static unsafe uint qcl(dx* self)
    {
        return (uint)(*(int*)self);
    }

    /// <summary>
    /// True when the first int field is nonzero, false when it is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qcm(PIbookmark* self)
    {
        if ((*(int*)self) == 0)
        {
            return false;
        }
        return true;
    }

    internal static unsafe void qcp(aa.bqc* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong qcq(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    internal static unsafe void qcr(af.buc* self, int* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Treats the first int as the value type code and delegates the check to piut_pivaluetype.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qcs(PIvalue* self)
    {
        return piut_pivaluetype((PIvalue.PItype)(*(int*)self));
    }

    /// <summary>
    /// Bits 16 to 29 form one field and bits 0 to 13 another; see qdg, which writes both.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qct(PIdig* self)
    {
        int result;
        uint _Val = (uint)(*(int*)self);
        // False only when the upper field is nonzero and the lower field is zero: 0x00050000 gives
        // false, while 0x00050002 and 0 both give true.
        if ((_Val & 1073676288u) != 0 && (_Val & 16383u) == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    internal static unsafe PIvalue.PItype qcv(PIvalue* self)
    {
        return (PIvalue.PItype)(*(int*)self);
    }

    /// <summary>
    /// Reads bit 15, the same bit that qgf sets or clears.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qcx(PIdig* self)
    {
        return ((*(int*)self >> 15) & 1) != 0;
    }

    /// <summary>
    /// Reads bit 30; qdg clears this bit whenever it rewrites the word.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qcz(PIdig* self)
    {
        return ((*(int*)self >> 30) & 1) != 0;
    }

    /// <summary>
    /// Any nonzero byte counts as true, not just 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qdb(bool* _from_obj)
    {
        if (*(byte*)_from_obj == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads bit 14; qdg also clears this bit when it rewrites the word.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool qdc(PIdig* self)
    {
        return ((*(int*)self >> 14) & 1) != 0;
    }

    /// <summary>
    /// Returns the low 14-bit field, 0 to 16383, written as Set by qdg.
    /// </summary>
    internal static unsafe uint qdf(PIdig* self)
    {
        return (uint)(*(int*)self & 16383);
    }

    /// <summary>
    /// Writes Offset into bits 16 to 29 and Set into bits 0 to 13, keeping only bit 31 of the old
    /// word and clearing bits 14, 15 and 30. Offset 3, Set 5 on an old word of 0x80000000 gives
    /// 0x80030005. Oversized inputs are truncated: Offset 20000 is stored as 3616.
    /// </summary>
    internal static unsafe PIdig* qdg(PIdig* self, uint Offset, uint Set)
    {
        *(int*)self = ((int)Offset & 16383) << 16 | (int)Set & 16383 | *(int*)self & int.MinValue;
        return self;
    }

    /// <summary>
    /// Forwards to the five-argument qdm with the element as void* and true as the last argument,
    /// then returns the caller's result buffer.
    /// </summary>
    internal static unsafe PIstatus* qdm(du* self, PIstatus* result, PIeventwid* elem, uint* idx)
    {
        qdm(self, result, (void*)elem, idx, true);
        return result;
    }

    internal static unsafe void qdn(r.bvl* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qdo(r.bvt* self, PIeventwid* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qdp(bb.bzd* self, PIblob* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qdq(bb.bzh* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qds(ai.cai* self, uint* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Same forwarding pattern as qdm, with a PIevent element and true as the last argument.
    /// </summary>
    internal static unsafe PIstatus* qdt(lg* self, PIstatus* result, PIevent* elem, uint* idx)
    {
        qdt(self, result, (void*)elem, idx, true);
        return result;
    }

    internal static unsafe void qdy(ai.cax* self, PIevent* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qdz(az.ccu* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qea(ao.cec* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qeb(o.cfk* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qec(aw.cgs* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qed(cb.cia* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qee(bo.cji* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qef(aq.ckq* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qeg(ar.cly* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qeh(ar.ckx* self, PIvalue* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Unlike the fixed-limit length helpers, the caller chooses the scan limit; a null string
    /// gives 0 without calling strnlen.
    /// </summary>
    internal static unsafe ulong qei(sbyte* _Str, ulong _MaxCount)
    {
        ulong _Count;
        if (_Str == null)
        {
            _Count = 0;
        }
        else
        {
            _Count = strnlen(_Str, _MaxCount);
        }
        return _Count;
    }

    internal static unsafe void qej(ar.cks* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qek(ar.ckt* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qel(ar.ckw* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong qem(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    internal static unsafe void qen(cc.cng* self, long* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qeo(cc.cmq* self, PIevent* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qep(ay.coo* self, long* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Runs nbx first and frees self only when bit 0 of flags is set, the same two-step shape as
    /// qcd.
    /// </summary>
    internal static unsafe void* qeq(ij* self, uint flags)
    {
        nbx(self);
        if ((flags & 1) != 0)
        {
            delete((void*)self);
        }
        return (void*)self;
    }

    internal static unsafe void qer(cd.cqa* self, uint* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Runs pei, then frees the object with delete only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* qes(fb* self, uint flags)
    {
        pei(self);
        if ((flags & 1) != 0)
        {
            delete((void*)self);
        }
        return (void*)self;
    }

    internal static unsafe void qet(cd.cqb* self, PIstring* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe uint qeu(ij* self)
    {
        return (uint)(*(int*)self);
    }

    internal static unsafe void qew(ci.crn* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong qex(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    internal static unsafe void qey(ci.crg* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qez(ci.crh* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfa(ci.crk* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfb(ci.csj* self, eb* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfc(m.csn* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfd(m.cso* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfe(m.csr* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qff(m.ctq* self, eb* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe ulong qfg(sbyte* s)
    {
        ulong length;
        if (s != null)
        {
            length = strnlen(s, 100000000ul);
        }
        else
        {
            length = 0ul;
        }
        return length;
    }

    internal static unsafe void qfh(cg.cub* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfk(g.cvi* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfm(au.cwp* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfn(z.cxw* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfo(ab.czd* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfp(cs.dat* self, PIevent* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfq(cs.dak* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfs(cm.dbr* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qft(cj.def* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe uint qfu(du* self)
    {
        return (uint)(*(int*)self);
    }

    internal static unsafe void qfv(ce.dgt* self, int* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfw(ce.dhb* self, PIeventwid* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qfz(ca.diw* self, eb* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qga(ca.dht* self, NameAndCode* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qgb(ca.dhu* self, uint* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qgc(ca.dhx* self, PIvariant* obj)
    {
        rvn((void*)obj);
    }

    internal static unsafe void qgd(ch.dko* self, int* obj)
    {
        rvn((void*)obj);
    }

    /// <summary>
    /// Calls the four-argument qge with 0u as the last argument and returns the caller's result
    /// buffer.
    /// </summary>
    internal static unsafe PIstatus* qge(PIvalue* self, PIstatus* result, PIvariant* v)
    {
        qge(self, result, v, 0u);
        return result;
    }

    /// <summary>
    /// Clears bit 15 with the mask -32769 and then sets it when flag is true, leaving every other
    /// bit untouched.
    /// </summary>
    internal static unsafe void qgf(PIdig* self, [MarshalAs(UnmanagedType.U1)] bool flag)
    {
        // _Flag is always true, so flag alone decides the bit.
        bool _Flag = true;
        *(int*)self = *(int*)self & -32769;
        *(int*)self = *(int*)self | (flag && _Flag ? 1 : 0) << 15;
    }

    /// <summary>
    /// Returns the first int field reinterpreted as uint; a negative value comes back as a large
    /// unsigned number.
    /// </summary>
    internal static unsafe uint qgm(PIeventwid* self)
    {
        return (uint)(*(int*)self);
    }

    /// <summary>
    /// Another pass-through to rvn; the list type in self has no effect.
    /// </summary>
    internal static unsafe void qgn(h.dnc* self, int* obj)
    {
        rvn((void*)obj);
    }
}
