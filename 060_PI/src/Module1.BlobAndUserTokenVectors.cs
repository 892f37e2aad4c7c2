/*
 * Provides small unsafe helpers over raw memory in which most objects begin with an 8-byte slot
 * holding a pointer. Iterator-style helpers store, read, compare and advance that slot by 8 bytes,
 * one pointer-sized element. Indexing helpers add _Pos times 8 to the stored base. Element-copy
 * helpers move one 8-byte value inside a try/finally. The remaining members either forward to
 * routines such as rvn, rvy, rye, ryy and oar, or run a teardown routine and then free the object
 * when bit 0 of the flags is set. None of these methods keeps fields; each works only through the
 * pointers it is given.
 */
using System.Runtime.InteropServices;

#pragma warning disable 169
#pragma warning disable 649

#pragma warning disable 109
internal unsafe   partial class Module1 {
/// <summary>
/// Always returns false and ignores both arguments. The U1 attribute makes the bool cross an
/// interop boundary as a single byte, like the other bool-returning helpers here.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool nxs(std.arl* _Left, std.arl* _Right) { return false; }
/// <summary>
/// Hands back the caller's result pointer without writing to it, so whatever that memory already
/// held is what the caller sees.
/// </summary>
internal static unsafe std.arl* nxt(std.ark* self, std.arl* result) { return result; }
/// <summary>
/// Copies the 8-byte pointer in the first slot of self into the first slot of result and returns
/// result, so both then refer to the same element.
/// </summary>
internal static unsafe std.fv* nxy(std.ark* self, std.fv* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
/// <summary>
/// Moves the stored pointer forward in place by 8 bytes, one AuthzCacheObj* element: a stored value
/// A becomes A + 8. It returns self so calls can be chained.
/// </summary>
internal static unsafe std.je* nxz(std.je* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe std.fv* nya(std.fv* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void nyb(std.je* self, std.je* other) { }
/// <summary>
/// Two positions are equal only when their stored 8-byte values match exactly; the elements they
/// point at are never read. nyd below returns the negation of this same test.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool nyc(std.je* self, std.je* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool nyd(std.je* self, std.je* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
/// <summary>
/// Stores _Parg as the position's pointer. _Pvector is accepted but not read, so the position
/// carries no link back to its container.
/// </summary>
internal static unsafe std.je* nye(std.je* self, PIusertoken.AuthzCacheObj** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe std.fv* nyf(std.fv* self, PIusertoken.AuthzCacheObj** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe PIusertoken.AuthzCacheObj** nyi(PIusertoken.AuthzCacheObj** _Val) { return _Val; }
internal static unsafe PIusertoken.AuthzCacheObj** nyn(PIusertoken.AuthzCacheObj** ptr) { return null; }
/// <summary>
/// nyt and nyu both return the same fixed constant whatever self holds, so the result never depends
/// on the container's contents.
/// </summary>
internal static unsafe ulong nyt(std.arl* self) { return 2305843009213693951UL; }
internal static unsafe ulong nyu(std.ark* self) { return 2305843009213693951UL; }
internal static unsafe void nyx(std.ark* self, PIusertoken.AuthzCacheObj** first, PIusertoken.AuthzCacheObj** last) { }
/// <summary>
/// Copies one 8-byte value from _Val into the slot at _Ptr. _Psave holds the same address as _Ptr,
/// so if the copy throws, delete is given that one address as both arguments.
/// </summary>
internal static unsafe void nyy(std.arl* self, PIusertoken.AuthzCacheObj** _Ptr, PIusertoken.AuthzCacheObj** _Val) {
PIusertoken.AuthzCacheObj** _Psave=_Ptr;
bool _Ok=false;
try {
        // A null destination is skipped rather than dereferenced, and the call still counts as
        // successful.
        if (_Ptr != null) {
            *((long*)_Ptr + 0) = *((long*)_Val + 0);
        }
        // _Ok is set only after the write completes, which lets the finally block tell a normal
        // exit from an exception.
        _Ok = true;
}
finally {
        // This branch runs only on the exception path. With no catch clause, the exception keeps
        // propagating after delete returns.
        if (!_Ok) {
            delete((PIusertoken.AuthzCacheObj**)_Psave, _Ptr);
        }
}
    }

/// <summary>
/// Follows the same guarded copy as nyy, moving the value from _Src into _Pdest. The _Alval
/// argument is never read.
/// </summary>
internal static unsafe void nyz(std.arl* _Alval, PIusertoken.AuthzCacheObj** _Pdest, PIusertoken.AuthzCacheObj** _Src) {
PIusertoken.AuthzCacheObj** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((PIusertoken.AuthzCacheObj**)_Psave, _Pdest);
        }
}
    }

internal static unsafe PIusertoken.AuthzCacheObj** nzb(PIusertoken.AuthzCacheObj** _Arg) { return _Arg; }
/// <summary>
/// Reads the stored 8-byte value back as an AuthzCacheObj** pointer, the inverse of the store done
/// by nye. nzd below does the same for std.fv.
/// </summary>
internal static unsafe PIusertoken.AuthzCacheObj** nzc(std.je* self) { PIusertoken.AuthzCacheObj** ret = (PIusertoken.AuthzCacheObj**)((PIusertoken.AuthzCacheObj**)(*((long*)self + 0))); return ret; }
internal static unsafe PIusertoken.AuthzCacheObj** nzd(std.fv* self) { PIusertoken.AuthzCacheObj** ret = (PIusertoken.AuthzCacheObj**)((PIusertoken.AuthzCacheObj**)(*((long*)self + 0))); return ret; }
internal static unsafe std.ark* nzf(std.ark* _Arg) { return _Arg; }
    /// <summary>
    /// Leaves the actual assignment to nze and returns self, so assignment results can be chained.
    /// </summary>
    internal static unsafe std.ark* nzg(std.ark* self, std.ark* _Right)   { nze(self, _Right); return self; }
    internal static unsafe std.ark* nzh(std.ark* _Arg) { return _Arg; }

/// <summary>
/// This overload takes other but copies nothing from it and returns self unchanged. The
/// one-argument overload below behaves the same.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]internal static unsafe std.arl* nzj(std.arl* self, std.arl* other) { return self; }
internal static unsafe std.arl* nzj(std.arl* self) { return self; }
internal static unsafe void nzl(std.arn* self) { }
internal static unsafe void nzm(PIusertoken.AuthzCacheObj** _First, PIusertoken.AuthzCacheObj** _Last, std.arl* _Al, std._Scalar_ptr_iterator_tag __unnamed003) { }
/// <summary>
/// Returns a default-valued tag. The range bounds are not examined, so the result is the same for
/// any first and last.
/// </summary>
internal static unsafe std._Scalar_ptr_iterator_tag nzn(PIusertoken.AuthzCacheObj** first, PIusertoken.AuthzCacheObj** last) { std._Scalar_ptr_iterator_tag tag = default; return tag; }
internal static unsafe void nzm(PIusertoken.AuthzCacheObj** _First, PIusertoken.AuthzCacheObj** _Last, std.arl* _Al) { }
internal static unsafe void nzo(std.ark* self, PIusertoken.AuthzCacheObj** _First, PIusertoken.AuthzCacheObj** _Last) { }
/// <summary>
/// Frees the block at _Ptr. The element-count argument is ignored, so a block of any length goes
/// through the same call.
/// </summary>
internal static unsafe void nzp(std.arl* self, PIusertoken.AuthzCacheObj** _Ptr, ulong __unnamed001) { delete((PIusertoken.AuthzCacheObj**)_Ptr); }
/// <summary>
/// Always runs nzt on self, then frees self only when bit 0 of flags is set. For example, flags 1
/// tears down and deletes, while flags 0 or 2 only tears down. The returned pointer is the original
/// address even after it has been freed.
/// </summary>
internal static unsafe void* nzu(jb* self, uint flags) { { nzt(self); } if ((flags & 1 ) != 0) { delete((jb*)self); } void* ret = self; return ret; }
/// <summary>
/// Dereferences _from_obj as a managed object reference and casts it to the status type. A
/// different type throws InvalidCastException. The Code value is then written into the first 4-byte
/// int of self.
/// </summary>
internal static unsafe PIstatus* nzy(PIstatus* self, OSIsoft.PI.Net.PIStatus* _from_obj) { { int _Save_Code=((OSIsoft.PI.Net.PIStatus)((*(object*) (_from_obj)))).Code; *((int*)self + 0) = _Save_Code; } return self; }
/// <summary>
/// Reinterprets the first 8 bytes at pObj as a std.rs pointer and returns it without checking it
/// for null.
/// </summary>
internal static unsafe std.rs* oak(void* pObj) { std.rs* ret = (std.rs*)((std.rs*)(*((long*)pObj + 0))); return ret; }
internal static unsafe PIistrstream* oao(PIUT.asy* self) { PIistrstream* ret = (PIistrstream*)((PIistrstream*)(*((long*)self + 0))); return ret; }
/// <summary>
/// oas and oat both read the stream pointer from the first slot and return oar's result for it. oat
/// takes an untyped pointer, so any object whose first 8 bytes hold that pointer can be passed.
/// </summary>
internal static unsafe int oas(PIUT.asy* self) { int ret = oar((((PIistrstream*)(*((long*)self + 0))))); return ret; }
internal static unsafe int oat(void* pObj) { int ret = oar((((PIistrstream*)(*((long*)pObj + 0))))); return ret; }
/// <summary>
/// Uses the same teardown-then-optional-free pattern as nzu, with obo as the teardown routine.
/// </summary>
internal static unsafe void* oav(fg* self, uint flags) { { obo(self); } if ((flags & 1 ) != 0) { delete((fg*)self); } void* ret = self; return ret; }
/// <summary>
/// A null string yields 0 instead of being passed on. Otherwise the length comes from strnlen with
/// a bound of 100000000; for example, "abc" gives 3. oeq further down is identical.
/// </summary>
internal static unsafe ulong oay(sbyte* s) { ulong ret; if (s != null) ret = (ulong)(strnlen(s, 100000000ul)); else ret = 0L; return ret; }
/// <summary>
/// These cr.* helpers pass only obj on to rvn. The self pointer is accepted but never used.
/// </summary>
internal static unsafe void oaz(cr.ars* self, NameAndCode* obj)    { rvn(obj); }
internal static unsafe void oba(cr.art* self, uint* obj)    { rvn(obj); }
internal static unsafe void obb(cr.arw* self, PIvariant* obj)    { rvn(obj); }
/// <summary>
/// Stores strObj in the first slot and returns self, which is the slot that oao, oas and oat later
/// read back.
/// </summary>
internal static unsafe PIUT.asy* obc(PIUT.asy* self, PIistrstream* strObj) { *((long*)self + 0) = (long)strObj; return self; }
/// <summary>
/// Computes an element address as the stored base plus _Pos times 8; _Pos 3 gives base + 24. The
/// caller must keep _Pos below the element count, because the address is returned as computed. trg
/// further down does the same.
/// </summary>
internal static unsafe PIblob** obl(std.atd* self, ulong _Pos) { return (PIblob**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
/// <summary>
/// Reads the first 4 bytes as a signed int and returns them reinterpreted as uint, so a stored -1
/// comes back as 4294967295.
/// </summary>
internal static unsafe uint obn(fg* self) { uint ret = (uint)((*((int*)self + 0))); return ret; }
internal static unsafe void obu(cr.arv* self, PIblob* obj)    { rvn(obj); }
internal static unsafe PIblob** obw(std.ff* self) { PIblob** ret = (PIblob**)((PIblob**)(*((long*)self + 0))); return ret; }
internal static unsafe PIblob*** obz(PIblob*** _Arg) { return _Arg; }
/// <summary>
/// Exchanges the 8-byte values held at _Left and _Right through a temporary. Passing the same slot
/// twice leaves its value unchanged.
/// </summary>
internal static unsafe void oca(PIblob*** _Left, PIblob*** _Right) { PIblob** _Tmp=(PIblob**)*((long*)_Left + 0); *((long*)_Left + 0) = *((long*)_Right + 0); *((long*)_Right + 0) = (long)_Tmp; }
/// <summary>
/// occ reports any two std.ate values as equal, and ocd below reports them as never unequal.
/// Neither reads its arguments.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool occ(std.ate* self, std.ate* other) { return true; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool ocd(std.ate* _Left, std.ate* _Right) { return false; }
internal static unsafe std.ate* oce(std.atd* self, std.ate* result) { return result; }
internal static unsafe std.ff* ocj(std.atd* self, std.ff* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
/// <summary>
/// Advances the stored PIblob** pointer by 8 bytes, one element, and returns self. ocl below does
/// the same for std.ff.
/// </summary>
internal static unsafe std.ip* ock(std.ip* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe std.ff* ocl(std.ff* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void ocm(std.ip* self, std.ip* other) { }
/// <summary>
/// Two positions compare equal only when their stored addresses match. oco below is the exact
/// negation.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool ocn(std.ip* self, std.ip* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oco(std.ip* self, std.ip* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
/// <summary>
/// Records _Parg as the position and ignores _Pvector, matching nye for the AuthzCacheObj element
/// type.
/// </summary>
internal static unsafe std.ip* ocp(std.ip* self, PIblob** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe std.ff* ocq(std.ff* self, PIblob** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe PIblob** ocs(std.ip* self) { PIblob** ret = (PIblob**)((PIblob**)(*((long*)self + 0))); return ret; }
internal static unsafe PIblob** oct(std.ff* self) { PIblob** ret = (PIblob**)((PIblob**)(*((long*)self + 0))); return ret; }
internal static unsafe std.atd* ocv(std.atd* _Arg) { return _Arg; }
    internal static unsafe std.atd* ocw(std.atd* self, std.atd* _Right)   { ocu(self, _Right); return self; }
    internal static unsafe std.atd* ocx(std.atd* _Arg) { return _Arg; }

/// <summary>
/// Both ocz overloads return self untouched. The two-argument form reads nothing from other.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]internal static unsafe std.ate* ocz(std.ate* self, std.ate* other) { return self; }
internal static unsafe std.ate* ocz(std.ate* self) { return self; }
internal static unsafe void odb(std.atg* self) { }
internal static unsafe PIblob** odg(PIblob** _Val) { return _Val; }
internal static unsafe PIblob** odl(PIblob** ptr) { return null; }
internal static unsafe void odo(PIblob** _First, PIblob** _Last, std.ate* _Al, std._Scalar_ptr_iterator_tag __unnamed003) { }
internal static unsafe std._Scalar_ptr_iterator_tag odp(PIblob** first, PIblob** last) { std._Scalar_ptr_iterator_tag tag = default; return tag; }
internal static unsafe void odo(PIblob** _First, PIblob** _Last, std.ate* _Al) { }
internal static unsafe void odq(std.atd* self, PIblob** _First, PIblob** _Last) { }
/// <summary>
/// Frees the PIblob* buffer at _Ptr and ignores the count, just as nzp does for AuthzCacheObj*
/// buffers.
/// </summary>
internal static unsafe void odr(std.ate* self, PIblob** _Ptr, ulong __unnamed001) { delete((PIblob**)_Ptr); }
/// <summary>
/// odu and odv return the same fixed constant as nyt and nyu, independent of self.
/// </summary>
internal static unsafe ulong odu(std.ate* self) { return 2305843009213693951UL; }
internal static unsafe ulong odv(std.atd* self) { return 2305843009213693951UL; }
internal static unsafe void ody(std.atd* self, PIblob** first, PIblob** last) { }
/// <summary>
/// Performs the guarded 8-byte copy from _Val into _Ptr for PIblob* slots. A null _Ptr writes
/// nothing and completes normally.
/// </summary>
internal static unsafe void odz(std.ate* self, PIblob** _Ptr, PIblob** _Val) {
PIblob** _Psave=_Ptr;
bool _Ok=false;
try {
        if (_Ptr != null) {
            *((long*)_Ptr + 0) = *((long*)_Val + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((PIblob**)_Psave, _Ptr);
        }
}
    }

/// <summary>
/// oea repeats the same guarded copy with the source and destination named _Src and _Pdest. Only
/// the pointer value moves, not the PIblob it refers to.
/// </summary>
internal static unsafe void oea(std.ate* _Alval, PIblob** _Pdest, PIblob** _Src) {
PIblob** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((PIblob**)_Psave, _Pdest);
        }
}
    }

internal static unsafe PIblob** oeb(PIblob** _Arg) { return _Arg; }
internal static unsafe PIblob** trg(std.atd* self, ulong _Pos) { return (PIblob**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
/// <summary>
/// These helpers forward obj to rvn and never touch self. oek through oep follow the same pattern
/// for the bn.* types.
/// </summary>
internal static unsafe void oeh(cr.arz* self, int* obj)    { rvn(obj); }
internal static unsafe void oek(bn.avs* self, eb* obj)    { rvn(obj); }
internal static unsafe void oel(bn.aup* self, NameAndCode* obj)    { rvn(obj); }
internal static unsafe void oem(bn.auq* self, uint* obj)    { rvn(obj); }
internal static unsafe void oep(bn.aut* self, PIvariant* obj)    { rvn(obj); }
internal static unsafe ulong oeq(sbyte* s) { ulong ret; if (s != null) ret = (ulong)(strnlen(s, 100000000ul)); else ret = 0L; return ret; }
/// <summary>
/// Reinterprets self as a PInt pointer and returns rvy's comparison of the two names unchanged.
/// oft, ogr and ohp below are the same wrapper for other self types.
/// </summary>
internal static unsafe PInt.comparison oet(ayc* self, PIstring* name1, PIstring* name2) { return rvy((PInt*)self, name1, name2); }
internal static unsafe void oev(ayc* self) { }
internal static unsafe PInt.comparison oft(aye* self, PIstring* name1, PIstring* name2) { return rvy((PInt*)self, name1, name2); }
internal static unsafe void ofv(aye* self) { }
internal static unsafe PInt.comparison ogr(ayf* self, PIstring* name1, PIstring* name2) { return rvy((PInt*)self, name1, name2); }
internal static unsafe void ogt(ayf* self) { }
internal static unsafe PInt.comparison ohp(ayg* self, PIstring* name1, PIstring* name2) { return rvy((PInt*)self, name1, name2); }
internal static unsafe void ohr(ayg* self) { }
/// <summary>
/// Stores the std.rs stream pointer in the first slot, in the same way that obc stores a
/// PIistrstream pointer.
/// </summary>
internal static unsafe PIUT.ayh* oin(PIUT.ayh* self, std.rs* strObj) { *((long*)self + 0) = (long)strObj; return self; }
internal static unsafe void okd(am.axi* self, long* obj)    { rvn(obj); }
internal static unsafe void okh(am.axj* self, ayd* obj)    { rvn(obj); }
/// <summary>
/// Indexes a buffer of ayd* entries as base + _Pos * 8. trh on the next line computes the same
/// address.
/// </summary>
internal static unsafe ayd** okn(std.ayq* self, ulong _Pos) { return (ayd**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
internal static unsafe ayd** trh(std.ayq* self, ulong _Pos) { return (ayd**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
internal static unsafe void okq(am.axl* self, short* obj)    { rvn(obj); }
/// <summary>
/// The stride is 8 because the entries are short pointers, not shorts: _Pos 2 gives base + 16.
/// </summary>
internal static unsafe short** oku(std.ayi* self, ulong _Pos) { return (short**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
internal static unsafe void okx(std.ayr* self) { }
internal static unsafe std.ayk* oky(std.ayk* self) { return self; }
    [System.Runtime.CompilerServices.SpecialName]internal static unsafe std.ayk* oky(std.ayk* self, std.ayk* other)   { return self; }

internal static unsafe void ola(am.axn* self, float* obj)    { rvn(obj); }
/// <summary>
/// Uses the same 8-byte stride for float* entries. Any range limit on _Pos rests with the caller.
/// </summary>
internal static unsafe float** ole(std.ayj* self, ulong _Pos) { return (float**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
internal static unsafe void olh(std.ays* self) { }
internal static unsafe std.aym* oli(std.aym* self) { return self; }
    [System.Runtime.CompilerServices.SpecialName]internal static unsafe std.aym* oli(std.aym* self, std.aym* other)   { return self; }

internal static unsafe void oll(am.axp* self, ayf* obj)    { rvn(obj); }
/// <summary>
/// Indexes ayf* entries in the same way, and trk below duplicates it.
/// </summary>
internal static unsafe ayf** olr(std.ayt* self, ulong _Pos) { return (ayf**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
internal static unsafe ayf** trk(std.ayt* self, ulong _Pos) { return (ayf**)((long)(_Pos * 8UL) + *((long*)self + 0)); }
/// <summary>
/// Runs rzk, then deletes self only when bit 0 of flags is set, and returns the original address.
/// </summary>
internal static unsafe void* olv(PIptclass* self, uint flags) { { rzk(self); } if ((flags & 1 ) != 0) { delete((PIptclass*)self); } void* ret = self; return ret; }
/// <summary>
/// Starts a position at the container's first stored pointer by copying that 8-byte value into
/// result.
/// </summary>
internal static unsafe std.axk* oma(std.ayq* self, std.axk* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
internal static unsafe void omi(std.ayq* self, ayd** first, ayd** last) { }
internal static unsafe void omk(std.ayy* self) { }
internal static unsafe std.ayu* oml(std.ayu* self) { return self; }
    [System.Runtime.CompilerServices.SpecialName]internal static unsafe std.ayu* oml(std.ayu* self, std.ayu* other)   { return self; }

/// <summary>
/// Takes a short pointer and does nothing with it. omx below is likewise empty.
/// </summary>
internal static unsafe void omm(axs* self, short* obj)    { }
internal static unsafe std.axm* omo(std.ayi* self, std.axm* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
internal static unsafe void oms(std.ayi* self, short** _First, short** _Last) { }
internal static unsafe void omv(std.ayi* self, short** first, short** last) { }
internal static unsafe void omw(std.ayk* self, short** _Ptr, ulong __unnamed001) { delete((short**)_Ptr); }
internal static unsafe void omx(axw* self, float* obj)    { }
internal static unsafe std.axo* omz(std.ayj* self, std.axo* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
internal static unsafe void ond(std.ayj* self, float** _First, float** _Last) { }
internal static unsafe void ong(std.ayj* self, float** first, float** last) { }
internal static unsafe void onh(std.aym* self, float** _Ptr, ulong __unnamed001) { delete((float**)_Ptr); }
/// <summary>
/// Unlike the empty helpers above, this one hands obj to ogv. oox below does the same and ignores
/// its extra tag.
/// </summary>
internal static unsafe void oni(axf* self, ayf* obj)    { ogv(obj); }
internal static unsafe std.axq* onj(std.ayt* self, std.axq* result) { *((long*)result + 0) = *((long*)self + 0); return result; }
internal static unsafe void onr(std.ayt* self, ayf** first, ayf** last) { }
internal static unsafe void ont(std.ayz* self) { }
internal static unsafe std.ayw* onu(std.ayw* self) { return self; }
    [System.Runtime.CompilerServices.SpecialName]internal static unsafe std.ayw* onu(std.ayw* self, std.ayw* other)   { return self; }

    /// <summary>
    /// Leaves the assignment to opl and returns self. ooh, ooq and ooy below delegate to opp, opt
    /// and opx in the same way.
    /// </summary>
    internal static unsafe std.ayq* onw(std.ayq* self, std.ayq* _Right)   { opl(self, _Right); return self; }
internal static unsafe ulong onz(std.ayq* self) { return 2305843009213693951UL; }
internal static unsafe void oob(std.ayq* self, ayd** _First, ayd** _Last) { }
internal static unsafe void ooe(std.ayu* self, ayd** _Ptr, ulong __unnamed001) { delete((ayd**)_Ptr); }
/// <summary>
/// Ignores both obj and the tag, so this call has no effect. ooo below is equally empty.
/// </summary>
internal static unsafe void oof(axs* self, short* obj, axs.axt __unnamed001)   { }
    internal static unsafe std.ayi* ooh(std.ayi* self, std.ayi* _Right)   { opp(self, _Right); return self; }

internal static unsafe ulong ook(std.ayi* self) { return 2305843009213693951UL; }
internal static unsafe void ooo(axw* self, float* obj, axw.axx __unnamed001)   { }
    internal static unsafe std.ayj* ooq(std.ayj* self, std.ayj* _Right)   { opt(self, _Right); return self; }

internal static unsafe ulong oot(std.ayj* self) { return 2305843009213693951UL; }
internal static unsafe void oox(axf* self, ayf* obj, axf.axh __unnamed001)   { ogv(obj); }
    internal static unsafe std.ayt* ooy(std.ayt* self, std.ayt* _Right)   { opx(self, _Right); return self; }

internal static unsafe ulong opb(std.ayt* self) { return 2305843009213693951UL; }
internal static unsafe void opd(std.ayt* self, ayf** _First, ayf** _Last) { }
internal static unsafe void opg(std.ayw* self, ayf** _Ptr, ulong __unnamed001) { delete((ayf**)_Ptr); }
/// <summary>
/// oph through opk each set a position to _Parg for their element type and skip _Pvector.
/// </summary>
internal static unsafe std.axk* oph(std.axk* self, ayd** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe std.axm* opi(std.axm* self, short** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe std.axo* opj(std.axo* self, float** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe std.axq* opk(std.axq* self, ayf** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
internal static unsafe ulong opo(std.ayu* self) { return 2305843009213693951UL; }
internal static unsafe ulong ops(std.ayk* self) { return 2305843009213693951UL; }
internal static unsafe ulong opw(std.aym* self) { return 2305843009213693951UL; }
internal static unsafe ulong oqa(std.ayw* self) { return 2305843009213693951UL; }
internal static unsafe std.axr* oqb(std.axr* self, ayd** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
/// <summary>
/// Returns true when the stored addresses differ. oqe, oqg and oqi below apply the same test to
/// their own position types.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqc(std.axr* self, std.axr* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
internal static unsafe std.axv* oqd(std.axv* self, short** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqe(std.axv* self, std.axv* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
internal static unsafe std.axz* oqf(std.axz* self, float** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqg(std.axz* self, std.axz* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
internal static unsafe std.aya* oqh(std.aya* self, ayf** _Parg, std._Container_base0* _Pvector) { *((long*)self + 0) = (long)_Parg; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqi(std.aya* self, std.aya* _Right) { bool ret = (bool)((byte)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) == 0 ? 1 : 0) != 0); return ret; }
/// <summary>
/// oqj through oqm return result without writing to it.
/// </summary>
internal static unsafe std.ayu* oqj(std.ayq* self, std.ayu* result) { return result; }
internal static unsafe std.ayk* oqk(std.ayi* self, std.ayk* result) { return result; }
internal static unsafe std.aym* oql(std.ayj* self, std.aym* result) { return result; }
internal static unsafe std.ayw* oqm(std.ayt* self, std.ayw* result) { return result; }
internal static unsafe ayd** oqn(std.axk* self) { ayd** ret = (ayd**)((ayd**)(*((long*)self + 0))); return ret; }
/// <summary>
/// Advances the position by one pointer-sized element: a stored A becomes A + 8.
/// </summary>
internal static unsafe std.axk* oqo(std.axk* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
/// <summary>
/// Tests equality by address only. oqs, oqv and oqy below mirror it for the other position types.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqp(std.axr* self, std.axr* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
internal static unsafe short** oqq(std.axm* self) { short** ret = (short**)((short**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axm* oqr(std.axm* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqs(std.axv* self, std.axv* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
internal static unsafe float** oqt(std.axo* self) { float** ret = (float**)((float**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axo* oqu(std.axo* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqv(std.axz* self, std.axz* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
internal static unsafe ayf** oqw(std.axq* self) { ayf** ret = (ayf**)((ayf**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axq* oqx(std.axq* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool oqy(std.aya* self, std.aya* _Right) { bool ret = (bool)((byte)(*((long*)self + 0) == *((long*)_Right + 0) ? 1 : 0) != 0); return ret; }
internal static unsafe ayd** oqz(std.axr* self) { ayd** ret = (ayd**)((ayd**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axr* ora(std.axr* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void orb(std.axr* self, std.axr* other) { }
internal static unsafe short** orc(std.axv* self) { short** ret = (short**)((short**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axv* ord(std.axv* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void ore(std.axv* self, std.axv* other) { }
internal static unsafe float** orf(std.axz* self) { float** ret = (float**)((float**)(*((long*)self + 0))); return ret; }
internal static unsafe std.axz* org(std.axz* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void orh(std.axz* self, std.axz* other) { }
internal static unsafe ayf** ori(std.aya* self) { ayf** ret = (ayf**)((ayf**)(*((long*)self + 0))); return ret; }
internal static unsafe std.aya* orj(std.aya* self) { *((long*)self + 0) = *((long*)self + 0) + 8L; return self; }
internal static unsafe void ork(std.aya* self, std.aya* other) { }
/// <summary>
/// Normalizes the bool to exactly 0 or 1 before passing it to rye. rye receives the 8-byte value
/// stored at ostr, so ostr itself is not updated here.
/// </summary>
internal static unsafe void orl(bool* obj, PIUT.ahp* ostr) { byte _LTemp=(byte)(*obj == false?0:1); sbyte value = (sbyte)(_LTemp); rye(*((long*) (ostr)), value); }
/// <summary>
/// Reinterprets the byte as signed without changing its bits, so 200 reaches rye as -56.
/// </summary>
internal static unsafe void orm(byte* obj, PIUT.ahp* ostr) { rye(*((long*) (ostr)), (sbyte)(*obj)); }
internal static unsafe void orn(sbyte* obj, PIUT.ahp* ostr) { rye(*((long*) (ostr)), *obj); }
/// <summary>
/// Forwards to osb with self viewed as dx and returns the same result pointer the caller supplied,
/// so the caller's buffer receives the status.
/// </summary>
internal static unsafe PIstatus* osj(PIbookmark* self, PIstatus* result, PIUT.ahp* os) { osb((dx*)self, result, os); return result; }
/// <summary>
/// Narrows rye's counterpart ryy's return value to sbyte and stores those bits through obj viewed
/// as an sbyte pointer. The stream handle is read by value from istr.
/// </summary>
internal static unsafe void osn(byte* obj, PIUT.ayh* istr) { *(sbyte*)(obj) = (sbyte)(ryy(*((long*)(istr)))); }
internal static unsafe void oso(sbyte* obj, PIUT.ayh* istr) { *obj = (sbyte)(ryy(*((long*)(istr)))); }
/// <summary>
/// Forwards to otg with self as dx and returns the caller's result pointer.
/// </summary>
internal static unsafe PIstatus* oto(PIbookmark* self, PIstatus* result, PIUT.ayh* @is) { otg((dx*)self, result, @is); return result; }
/// <summary>
/// otx and oty take a destination slot but write nothing to it.
/// </summary>
internal static unsafe void otx(std.aza* _Alval, PIstring** _Pdest) { }
internal static unsafe void oty(std.azc* _Alval, PIvalue** _Pdest) { }
internal static unsafe ayd** oua(ayd** _Val) { return _Val; }
internal static unsafe ayd** oub(ayd** _Arg) { return _Arg; }
/// <summary>
/// Copies one ayd* value from _Src into _Pdest, skipping a null destination. If the copy throws,
/// the finally block gives delete the same address twice.
/// </summary>
internal static unsafe void ouc(std.ayu* _Alval, ayd** _Pdest, ayd** _Src) {
ayd** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((ayd**)_Psave, _Pdest);
        }
}
    }

/// <summary>
/// Does nothing with the destination slot, so its previous contents stay in place.
/// </summary>
internal static unsafe void oud(std.ayu* _Alval, ayd** _Pdest) { }
internal static unsafe short** ouf(short** _Val) { return _Val; }
internal static unsafe short** oug(short** _Arg) { return _Arg; }
/// <summary>
/// Uses the same guarded copy for short* slots. The pointer is copied, not the short it addresses.
/// </summary>
internal static unsafe void ouh(std.ayk* _Alval, short** _Pdest, short** _Src) {
short** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((short**)_Psave, _Pdest);
        }
}
    }

internal static unsafe float** ouj(float** _Val) { return _Val; }
internal static unsafe float** ouk(float** _Arg) { return _Arg; }
/// <summary>
/// Uses the same guarded copy for float* slots. The _Alval argument is not read.
/// </summary>
internal static unsafe void oul(std.aym* _Alval, float** _Pdest, float** _Src) {
float** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((float**)_Psave, _Pdest);
        }
}
    }

internal static unsafe ayf** oun(ayf** _Val) { return _Val; }
internal static unsafe ayf** ouo(ayf** _Arg) { return _Arg; }
/// <summary>
/// Uses the same guarded copy for ayf* slots. The exception path frees through _Psave, which equals
/// _Pdest.
/// </summary>
internal static unsafe void oup(std.ayw* _Alval, ayf** _Pdest, ayf** _Src) {
ayf** _Psave=_Pdest;
bool _Ok=false;
try {
        if (_Pdest != null) {
            *((long*)_Pdest + 0) = *((long*)_Src + 0);
        }
        _Ok = true;
}
finally {
        if (!_Ok) {
            delete((ayf**)_Psave, _Pdest);
        }
}
    }

/// <summary>
/// Writes nothing to the destination slot.
/// </summary>
internal static unsafe void ouq(std.ayw* _Alval, ayf** _Pdest) { }
/// <summary>
/// our and ouv report any two instances as equal without reading either one.
/// </summary>
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool our(std.ayu* self, std.ayu* other) { return true; }
/// <summary>
/// Swaps two ayd** slots through a temporary, as oca does for PIblob** slots.
/// </summary>
internal static unsafe void ous(ayd*** _Left, ayd*** _Right) { ayd** _Tmp=(ayd**)*((long*)_Left + 0); *((long*)_Left + 0) = *((long*)_Right + 0); *((long*)_Right + 0) = (long)_Tmp; }
internal static unsafe std.ayq* ouu(std.ayq* _Arg) { return _Arg; }
[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]internal static unsafe bool ouv(std.ayk* self, std.ayk* other) { return true; }
}
#pragma warning restore 109

#pragma warning restore 169
#pragma warning restore 649
