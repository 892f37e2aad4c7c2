/*
 * Provides the low-level helpers behind the pointer vectors and small value types used by the
 * connection code. The vector types hold pointers to variants, ints, longs, argument descriptors
 * or authorization cache objects, and their helpers cover element access, iterator stepping and
 * comparison, allocator stubs, and construct and destroy steps. Each vector and iterator helper
 * reads the first pointer-sized field of its object as the start of the element array or the
 * current position, so they all depend on that layout. The rest are status-code accessors, length
 * counts capped at 100000000 characters, per-row cleanup that forwards to FreeEntry, and deleting
 * destructors. A GCHandle holder's release and stream lookup, and serializer writes that append to
 * a character string, complete the set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Has an empty body, so nothing is checked or changed for iterators that point into
    /// first..last.
    /// </summary>
    internal static void OrphanRange(std.PIvariantVector* @this, PIvariant** first, PIvariant** last)
    {
    }

    /// <summary>
    /// Copies the pointer at _Val into the slot at _Ptr and skips the write when _Ptr is null. If
    /// the copy throws, the two-argument delete runs with the same slot twice and the exception is
    /// rethrown unchanged. That delete has an empty body, so the caller just sees the original
    /// failure.
    /// </summary>
    internal static void Construct(std.PIvariantAllocator* @this, PIvariant** _Ptr, PIvariant** _Val)
    {
        PIvariant** _Where = _Ptr;
        try
        {
            if (null != _Ptr)
                *_Ptr = *_Val;
        }
        catch
        {
            delete(_Where, _Ptr);
            throw;
        }
    }

    /// <summary>
    /// Does the same copy-into-slot step as Construct. The allocator parameter is never read, and a
    /// null destination again means no write.
    /// </summary>
    internal static void ConstructValue(std.PIvariantAllocator* _Alval, PIvariant** _Pdest, PIvariant** _Src)
    {
        PIvariant** _Where = _Pdest;
        try
        {
            if (null != _Pdest)
                *_Pdest = *_Src;
        }
        catch
        {
            delete(_Where, _Pdest);
            throw;
        }
    }

    /// <summary>
    /// Returns its argument as given, so the caller keeps the same pointer it passed in.
    /// </summary>
    internal static PIvariant** Forward(PIvariant** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// The iterator's first field is its current position, so this yields the address of the
    /// element slot, not the PIvariant pointer stored in it.
    /// </summary>
    internal static PIvariant** Dereference(std.PIvariantConstIterator* @this)
    {
        return *(PIvariant***)@this;
    }

    /// <summary>
    /// Reads the same position field as Dereference, so Base and Dereference on one iterator return
    /// the same address.
    /// </summary>
    internal static PIvariant** Base(std.PIvariantIterator* @this)
    {
        return *(PIvariant***)@this;
    }

    internal static std.PIvariantVector* Forward(std.PIvariantVector* _Arg)
    {
        return (_Arg);
    }

    internal static std.PIvariantVector* MoveAssign(std.PIvariantVector* @this, std.PIvariantVector* _Right)
    {
        AssignRvalue(@this, _Right);
        return @this;
    }

    internal static std.PIvariantVector* Move(std.PIvariantVector* _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// No allocator state is copied: _Right is ignored and _Left comes back unchanged.
    /// </summary>
    [SpecialName]
    internal static std.PIvariantAllocator* Assign(std.PIvariantAllocator* _Left, std.PIvariantAllocator* _Right)
    {
        return _Left;
    }

    /// <summary>
    /// Single-argument form that returns the allocator it was handed, with no copy made.
    /// </summary>
    internal static std.PIvariantAllocator* Assign(std.PIvariantAllocator* _Str)
    {
        return _Str;
    }

    /// <summary>
    /// Has an empty body, so destroying the storage block frees nothing by itself.
    /// </summary>
    internal static void Destroy(std.PIvariantVectorStorage* @this)
    {
    }

    /// <summary>
    /// Has an empty body, so the pointer slots in _First.._Last are left exactly as they were.
    /// </summary>
    internal static void DestroyRange(PIvariant** _First, PIvariant** _Last, std.PIvariantAllocator* _Al, std._Scalar_ptr_iterator_tag tag)
    {
    }

    /// <summary>
    /// Returns the default tag whatever first and last hold. That tag matches the last parameter of
    /// the four-argument DestroyRange above.
    /// </summary>
    internal static std._Scalar_ptr_iterator_tag PointerCategory(PIvariant** first, PIvariant** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(PIvariant** _First, PIvariant** _Last, std.PIvariantAllocator* _Al)
    {
    }

    /// <summary>
    /// Has an empty body, so the element pointers between _First and _Last are not released here.
    /// </summary>
    internal static void DestroyElements(std.PIvariantVector* @this, PIvariant** _First, PIvariant** _Last)
    {
    }

    /// <summary>
    /// _Count is not used. The whole block is passed to the one-argument delete.
    /// </summary>
    internal static void Deallocate(std.PIvariantAllocator* @this, PIvariant** _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Adds _Pos pointer-sized steps to the array start held in the vector's first field. With the
    /// array at 0x1000 and _Pos 3, the result is 0x1018. There is no bound check, so _Pos must be
    /// below the element count.
    /// </summary>
    internal static PIevent** ConstElementAt(std.PIeventVector* @this, ulong _Pos)
    {
        return *(PIevent***)@this + _Pos;
    }

    [SpecialName]
    internal static std.LocaleFacet* Assign(std.LocaleFacet* _Left, std.LocaleFacet* _Right)
    {
        return (_Left);
    }

    /// <summary>
    /// Has an empty body and does not read _ptr.
    /// </summary>
    internal static void BoolFunction(std._Bool_struct* _ptr)
    {
    }

    /// <summary>
    /// The locale is one 64-bit field. The value is copied from _Right and IncrementReference is
    /// then called on it, so both locales refer to the same counted object.
    /// </summary>
    [SpecialName]
    internal static std.locale* Assign(std.locale* @this, std.locale* _Right)
    {
        long _Ptr = *(long*)_Right;
        *(long*)@this = _Ptr;
        IncrementReference(_Ptr);
        return @this;
    }

    /// <summary>
    /// Each exception type is torn down through its std.exception part. The pointer cast keeps the
    /// same address, so this relies on that part sitting at the start of the object.
    /// </summary>
    internal static void Destroy(std.ios_base.failure* @this)
    {
        DestroyException((std.exception*)@this);
    }

    internal static void Destroy(std.system_error* @this)
    {
        DestroyException((std.exception*)@this);
    }

    internal static void Destroy(std.runtime_error* @this)
    {
        DestroyException((std.exception*)@this);
    }

    /// <summary>
    /// Compares the pointed-to ints, not the pointers themselves.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(int* _Left, int* _Right)
    {
        return (*_Left == *_Right);
    }

    /// <summary>
    /// -1 lies outside 0..255, the range of any byte read as unsigned, so it can mark end of input
    /// without clashing with data.
    /// </summary>
    internal static int Eof()
    {
        return -1;
    }

    internal static PIblob* Forward(PIblob* _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Compares only the first double of each timestamp with ==. So 0.0 and -0.0 count as equal,
    /// and a NaN value is never equal, not even to itself.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(PItimestamp* utcTime, PItimestamp* otherUtcTime)
    {
        return (*(double*)utcTime == *(double*)otherUtcTime);
    }

    /// <summary>
    /// Calls the five-argument Read with true as the last argument. It hands back the status
    /// pointer it was given, so the caller can test the result inline.
    /// </summary>
    internal static PIstatus* Read(IntArray* @this, PIstatus* status, int* elem, uint* idx)
    {
        Read(@this, status, elem, idx, true);
        return status;
    }

    /// <summary>
    /// Uses the same start-plus-offset step as ConstElementAt, with no bound check. Writing through
    /// the result changes the element slot itself.
    /// </summary>
    internal static int** ElementAt(std.IntPtrVector* @this, ulong _Pos)
    {
        return *(int***)@this + _Pos;
    }

    /// <summary>
    /// A status is read as one int at offset 0. Only that int is copied from newstatus, and the
    /// pointer comes back so calls can be chained.
    /// </summary>
    internal static PIstatus* SetStatus(PIstatus* @this, PIstatus* newstatus)
    {
        *(int*)@this = *(int*)newstatus;
        return @this;
    }

    /// <summary>
    /// Has an empty body: int elements get no per-element cleanup, with or without the Every tag.
    /// </summary>
    internal static void DisposeElement(IntArray* @this, int* obj, IntArray.Every tag)
    {
    }

    internal static void DisposeElement(IntArray* @this, int* obj)
    {
    }

    /// <summary>
    /// The row is not read. The element is passed straight to FreeEntry, and the other FreeElement
    /// overloads below work the same way.
    /// </summary>
    internal static void FreeElement(LogQueryCall.LogRowData* @this, int* obj)
    {
        FreeEntry(obj);
    }

    internal static int** Base(std.IntPtrIterator* @this)
    {
        return *(int***)@this;
    }

    internal static int*** Forward(int*** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Swaps the two pointers stored at _Left and _Right. The arrays those pointers lead to are not
    /// touched.
    /// </summary>
    internal static void Swap(int*** _Left, int*** _Right)
    {
        int** _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Returns true whatever the arguments are, so any two allocators of this type count as
    /// interchangeable.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.IntPtrAllocator* @this, std.IntPtrAllocator* other)
    {
        return true;
    }

    /// <summary>
    /// Returns false without reading either argument, in line with AreEqual.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.IntPtrAllocator* _Left, std.IntPtrAllocator* _Right)
    {
        return false;
    }

    /// <summary>
    /// Returns the caller's allocator slot untouched. The vector is not consulted.
    /// </summary>
    internal static std.IntPtrAllocator* GetAllocator(std.IntPtrVector* @this, std.IntPtrAllocator* _Right)
    {
        return (_Right);
    }

    /// <summary>
    /// Copies the vector's array start into the caller's iterator and returns that iterator, so no
    /// new iterator storage is created.
    /// </summary>
    internal static std.IntPtrIterator* Begin(std.IntPtrVector* @this, std.IntPtrIterator* _Right)
    {
        *(int***)_Right = *(int***)@this;
        return (_Right);
    }

    /// <summary>
    /// Moves the stored position forward by one element, which is 8 bytes for these pointer slots.
    /// Nothing stops it from passing the end.
    /// </summary>
    internal static std.IntPtrConstIterator* Increment(std.IntPtrConstIterator* @this)
    {
        ++*(int***)@this;
        return (@this);
    }

    internal static std.IntPtrIterator* Increment(std.IntPtrIterator* @this)
    {
        ++*(int***)@this;
        return (@this);
    }

    /// <summary>
    /// Has an empty body, so iterators from different vectors are not rejected.
    /// </summary>
    internal static void CheckCompatible(std.IntPtrConstIterator* @this, std.IntPtrConstIterator* _Right)
    {
    }

    /// <summary>
    /// Two iterators are equal exactly when their stored positions match. The elements at those
    /// positions are not compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.IntPtrConstIterator* @this, std.IntPtrConstIterator* _Right)
    {
        return (*(int***)@this == *(int***)_Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.IntPtrConstIterator* @this, std.IntPtrConstIterator* _Right)
    {
        return (*(int***)@this != *(int***)_Right);
    }

    /// <summary>
    /// Has an empty body, so the iterator records no owning container.
    /// </summary>
    internal static void Adopt(std._Iterator_base0* @this, void* container)
    {
    }

    /// <summary>
    /// Stores _Parg as the position. _Pvector is accepted but not kept, so the iterator holds no
    /// link back to its vector.
    /// </summary>
    internal static std.IntPtrConstIterator* Initialize(std.IntPtrConstIterator* @this, int** _Parg, std._Container_base0* _Pvector)
    {
        *(int***)@this = _Parg;
        return (@this);
    }

    internal static std.IntPtrIterator* Initialize(std.IntPtrIterator* @this, int** _Parg, std._Container_base0* _Pvector)
    {
        *(int***)@this = _Parg;
        return (@this);
    }

    internal static int** Dereference(std.IntPtrConstIterator* @this)
    {
        return *(int***)@this;
    }

    internal static int** Dereference(std.IntPtrIterator* @this)
    {
        return *(int***)@this;
    }

    internal static std.IntPtrVector* Forward(std.IntPtrVector* _Arg)
    {
        return (_Arg);
    }

    internal static std.IntPtrVector* MoveAssign(std.IntPtrVector* @this, std.IntPtrVector* _Right)
    {
        AssignRvalue(@this, _Right);
        return (@this);
    }

    internal static std.IntPtrVector* Move(std.IntPtrVector* _Arg)
    {
        return (_Arg);
    }

    [SpecialName]
    internal static std.IntPtrAllocator* Assign(std.IntPtrAllocator* @this, std.IntPtrAllocator* _Right)
    {
        return (@this);
    }

    internal static std.IntPtrAllocator* Assign(std.IntPtrAllocator* _Right)
    {
        return (_Right);
    }

    internal static void Destroy(std.IntPtrVectorStorage* @this)
    {
    }

    /// <summary>
    /// Returns _Val itself; no address is taken of anything else.
    /// </summary>
    internal static int** AddressOf(int** _Val)
    {
        return (_Val);
    }

    /// <summary>
    /// Returns null whatever _Val holds.
    /// </summary>
    internal static int** GetNullPointer(int** _Val)
    {
        return null;
    }

    internal static void DestroyRange(int** _First, int** _Last, std.IntPtrAllocator* _Al, std._Scalar_ptr_iterator_tag tag)
    {
    }

    internal static std._Scalar_ptr_iterator_tag PointerCategory(int** first, int** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(int** _First, int** _Last, std.IntPtrAllocator* _Al)
    {
    }

    internal static void DestroyElements(std.IntPtrVector* @this, int** _First, int** _Last)
    {
    }

    /// <summary>
    /// Ignores _Count and passes the block to the one-argument delete.
    /// </summary>
    internal static void Deallocate(std.IntPtrAllocator* @this, int** _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Returns a fixed limit that does not depend on the allocator. The vector overload below
    /// returns the same value.
    /// </summary>
    internal static ulong MaxSize(std.IntPtrAllocator* @this)
    {
        return 2305843009213693951ul;
    }

    internal static ulong MaxSize(std.IntPtrVector* @this)
    {
        return 2305843009213693951ul;
    }

    internal static void OrphanRange(std.IntPtrVector* @this, int** first, int** last)
    {
    }

    /// <summary>
    /// Has an empty body, so the calls in the Construct and ConstructValue catch blocks return at
    /// once, before the rethrow.
    /// </summary>
    internal static void delete(void* p1, void* p2)
    {
    }

    internal static void Construct(std.IntPtrAllocator* @this, int** _Ptr, int** _Val)
    {
        int** _Where = _Ptr;
        try
        {
            if (null != _Ptr)
                *_Ptr = *_Val;
        }
        catch
        {
            delete(_Where, _Ptr);
            throw;
        }
    }

    internal static void ConstructValue(std.IntPtrAllocator* _Alval, int** _Pdest, int** _Src)
    {
        int** _Where = _Pdest;
        try
        {
            if (null != _Pdest)
                *_Pdest = *_Src;
        }
        catch
        {
            delete(_Where, _Pdest);
            throw;
        }
    }

    internal static int** Forward(int** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Placement form: the size argument is ignored and _Where comes back as given, so no memory is
    /// obtained here.
    /// </summary>
    internal static void* @new(ulong p1, void* _Where)
    {
        return (_Where);
    }

    /// <summary>
    /// Computes the same address as ElementAt. It differs only in name, for read-only callers.
    /// </summary>
    internal static int** ConstElementAt(std.IntPtrVector* @this, ulong _Pos)
    {
        return *(int***)@this + _Pos;
    }

    /// <summary>
    /// Copies only the int code at offset 0, the same as SetStatus.
    /// </summary>
    [SpecialName]
    internal static PIstatus* Assign(PIstatus* @this, PIstatus* newstatus)
    {
        *(int*)@this = *(int*)newstatus;
        return @this;
    }

    /// <summary>
    /// True when the stored code is anything other than newcode. HasCode below returns the exact
    /// opposite.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool DiffersFromCode(PIstatus* @this, int newcode)
    {
        return (*(int*)@this != newcode);
    }

    /// <summary>
    /// Passes a template entry to FreeEntry. The row template is not read.
    /// </summary>
    internal static void FreeElement(LogListCall.LogRowTemplate* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(LogListCall.LogRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasCode(PIstatus* @this, int newcode)
    {
        return (*(int*)@this == newcode);
    }

    internal static void FreeElement(LogListCall.VarSetDesc* @this, PIvariant* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Returns 0 for null. Otherwise strnlen stops at the first zero byte or after 100000000 bytes,
    /// so a buffer with no zero in that span reports exactly 100000000.
    /// </summary>
    internal static ulong TextLength(sbyte* _Str)
    {
        return ((_Str != null) ? strnlen(_Str, 100000000ul) : 0);
    }

    /// <summary>
    /// Like the other exception destroys, this goes through DestroyException on the std.exception
    /// part.
    /// </summary>
    internal static void Destroy(std.length_error* @this)
    {
        DestroyException((std.exception*)@this);
    }

    internal static void Destroy(std.logic_error* @this)
    {
        DestroyException((std.exception*)@this);
    }

    internal static void FreeElement(ExplainCall.ExplainEnum* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(ExplainCall.ExplainRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(ExplainCall.VarList* @this, PIvariant* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Computes the same capped count as TextLength, with null giving 0.
    /// </summary>
    internal static ulong StringLength(sbyte* _Str)
    {
        return ((_Str != null) ? strnlen(_Str, 100000000ul) : 0);
    }

    internal static void FreeElement(CreateCall.CreateRowTemplate* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(CreateCall.CreateRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(CreateCall.VarSetDesc* @this, PIvariant* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(SetCall.SetRowTemplate* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(SetCall.SetRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(SetCall.VarSetDesc* @this, PIvariant* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Mirrors the IntArray Read: it calls the five-argument form with true and returns status.
    /// </summary>
    internal static PIstatus* Read(LongArray* @this, PIstatus* status, long* elem, uint* idx)
    {
        Read(@this, status, elem, idx, true);
        return status;
    }

    /// <summary>
    /// Adds _Pos long-pointer steps to the array start in the vector's first field, with no bound
    /// check.
    /// </summary>
    internal static long** ElementAt(std.LongPtrVector* @this, ulong _Pos)
    {
        return *(long***)@this + _Pos;
    }

    /// <summary>
    /// The Point row itself is not read; the long element goes to FreeEntry.
    /// </summary>
    internal static void FreeElement(PointCall.Point* @this, long* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Has an empty body: long elements get no per-element cleanup here.
    /// </summary>
    internal static void DisposeElement(LongArray* @this, long* obj)
    {
    }

    /// <summary>
    /// Copies the array start into _Right, so the iterator begins at element 0.
    /// </summary>
    internal static std.LongPtrIterator* Begin(std.LongPtrVector* @this, std.LongPtrIterator* _Right)
    {
        *(long***)_Right = *(long***)@this;
        return (_Right);
    }

    internal static void OrphanRange(std.LongPtrVector* @this, long** first, long** last)
    {
    }

    internal static void DisposeElement(LongArray* @this, long* obj, LongArray.Every tag)
    {
    }

    internal static std.LongPtrVector* MoveAssign(std.LongPtrVector* @this, std.LongPtrVector* _Right)
    {
        AssignRvalue(@this, _Right);
        return (@this);
    }

    /// <summary>
    /// Fixed limit, unrelated to how many elements the vector holds.
    /// </summary>
    internal static ulong MaxSize(std.LongPtrVector* @this)
    {
        return 2305843009213693951ul;
    }

    internal static long** ConstElementAt(std.LongPtrVector* @this, ulong _Pos)
    {
        return *(long***)@this + _Pos;
    }

    internal static void Destroy(std.LongPtrVectorStorage* @this)
    {
    }

    internal static std.LongPtrAllocator* Assign(std.LongPtrAllocator* _Arg)
    {
        return (_Arg);
    }

    [SpecialName]
    internal static std.LongPtrAllocator* Assign(std.LongPtrAllocator* @this, std.LongPtrAllocator* _Right)
    {
        return (@this);
    }

    /// <summary>
    /// Stores _Parg as the position and drops _Pvector.
    /// </summary>
    internal static std.LongPtrIterator* Initialize(std.LongPtrIterator* @this, long** _Parg, std._Container_base0* _Pvector)
    {
        *(long***)@this = _Parg;
        return (@this);
    }

    internal static void DestroyElements(std.LongPtrVector* @this, long** _First, long** _Last)
    {
    }

    /// <summary>
    /// _Count is not used; the block goes to the one-argument delete.
    /// </summary>
    internal static void Deallocate(std.LongPtrAllocator* @this, long** _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    internal static ulong MaxSize(std.LongPtrAllocator* @this)
    {
        return 2305843009213693951ul;
    }

    internal static std.LongPtrConstIterator* Initialize(std.LongPtrConstIterator* @this, long** _Parg, std._Container_base0* _Pvector)
    {
        *(long***)@this = _Parg;
        return (@this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.LongPtrConstIterator* @this, std.LongPtrConstIterator* _Right)
    {
        return (*(long***)@this != *(long***)_Right);
    }

    internal static std.LongPtrAllocator* GetAllocator(std.LongPtrVector* @this, std.LongPtrAllocator* _Right)
    {
        return (_Right);
    }

    internal static long** Base(std.LongPtrIterator* @this)
    {
        return *(long***)@this;
    }

    /// <summary>
    /// Moves forward one 8-byte slot without checking against the end.
    /// </summary>
    internal static std.LongPtrIterator* Increment(std.LongPtrIterator* @this)
    {
        ++*(long***)@this;
        return (@this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.LongPtrConstIterator* @this, std.LongPtrConstIterator* _Right)
    {
        return (*(long***)@this == *(long***)_Right);
    }

    internal static long** Dereference(std.LongPtrConstIterator* @this)
    {
        return *(long***)@this;
    }

    internal static std.LongPtrConstIterator* Increment(std.LongPtrConstIterator* @this)
    {
        ++*(long***)@this;
        return (@this);
    }

    internal static void CheckCompatible(std.LongPtrConstIterator* @this, std.LongPtrConstIterator* _Right)
    {
    }

    internal static long** AddressOf(long** _Val)
    {
        return (_Val);
    }

    internal static long** Forward(long** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// A null _Pdest means no write. On an exception, the empty two-argument delete runs before the
    /// rethrow.
    /// </summary>
    internal static void ConstructValue(std.LongPtrAllocator* _Alval, long** _Pdest, long** _Src)
    {
        long** _Where = _Pdest;
        try
        {
            if (null != _Pdest)
                *_Pdest = *_Src;
        }
        catch
        {
            delete(_Where, _Pdest);
            throw;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.LongPtrAllocator* @this, std.LongPtrAllocator* other)
    {
        return true;
    }

    /// <summary>
    /// Swaps the two stored pointers, not the long arrays they point to.
    /// </summary>
    internal static void Swap(long*** _Left, long*** _Right)
    {
        long** __Tp = *_Left;
        *_Left = *_Right;
        *_Right = __Tp;
    }

    internal static std.LongPtrVector* Forward(std.LongPtrVector* _Arg)
    {
        return (_Arg);
    }

    internal static std.LongPtrVector* Move(std.LongPtrVector* _Arg)
    {
        return (_Arg);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.LongPtrAllocator* _Left, std.LongPtrAllocator* _Right)
    {
        return false;
    }

    internal static void DestroyRange(long** _First, long** _Last, std.LongPtrAllocator* _Al)
    {
    }

    /// <summary>
    /// Copies *_Val into *_Ptr unless _Ptr is null.
    /// </summary>
    internal static void Construct(std.LongPtrAllocator* @this, long** _Ptr, long** _Val)
    {
        long** _Where = _Ptr;
        try
        {
            if (null != _Ptr)
                *_Ptr = *_Val;
        }
        catch
        {
            delete(_Where, _Ptr);
            throw;
        }
    }

    internal static long*** Forward(long*** _Arg)
    {
        return (_Arg);
    }

    internal static std._Scalar_ptr_iterator_tag PointerCategory(long** first, long** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(long** _First, long** _Last, std.LongPtrAllocator* _Al, std._Scalar_ptr_iterator_tag tag)
    {
    }

    internal static long** Dereference(std.LongPtrIterator* @this)
    {
        return *(long***)@this;
    }

    /// <summary>
    /// Returns null regardless of _Val.
    /// </summary>
    internal static long** GetNullPointer(long** _Val)
    {
        return null;
    }

    /// <summary>
    /// Same capped count as TextLength and StringLength.
    /// </summary>
    internal static ulong CharCount(sbyte* _Str)
    {
        return ((_Str != null) ? strnlen(_Str, 100000000ul) : 0);
    }

    internal static void FreeElement(PointCall.ExplainEnum* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(PointCall.ExplainRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(PointCall.VarList* @this, PIvariant* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// FreeVariant runs first in every case. Bit 0 of technique then decides whether the object's
    /// own memory also goes to delete: with 1 both are released, with 0 only the contents are.
    /// Other bits are ignored. The pointer is returned either way, so after technique 1 it must not
    /// be dereferenced.
    /// </summary>
    internal static void* DeletingDestroy(PIvariant* _DATA_, uint technique)
    {
        FreeVariant(_DATA_);
        if ((technique & 1) != 0)
            delete(_DATA_);
        return (_DATA_);
    }

    /// <summary>
    /// Builds a new managed PIStatus from the int code at offset 0. Later changes to the native
    /// status do not reach it.
    /// </summary>
    internal static OSIsoft.PI.Net.PIStatus ToManagedStatus(PIstatus* _from_obj)
    {
        return new OSIsoft.PI.Net.PIStatus(*(int*)_from_obj);
    }

    /// <summary>
    /// Matches the 100000000 scan limit passed to strnlen elsewhere in this file.
    /// </summary>
    internal static uint MaxTextLength()
    {
        return 100000000u;
    }

    /// <summary>
    /// Reads the character pointer from the string's first field and counts up to the cap, with
    /// null giving 0.
    /// </summary>
    internal static ulong Size(PIstring* @this)
    {
        sbyte* p = *(sbyte**)@this;
        return (p != null ? strnlen(p, 100000000ul) : 0);
    }

    /// <summary>
    /// The cap keeps strnlen's result at or below 100000000, well under uint's 4294967295, so the
    /// cast never loses digits.
    /// </summary>
    internal static uint Length(PIstring* @this)
    {
        {
            sbyte* p = *(sbyte**)@this;
            return (uint)(p != null ? strnlen(p, 100000000ul) : 0);
        }
    }

    /// <summary>
    /// Returns the string's stored character pointer without copying.
    /// </summary>
    internal static sbyte* CStr(PIstring* @this)
    {
        return *(sbyte**)@this;
    }

    /// <summary>
    /// Returns the blob's first field, its data pointer, without copying.
    /// </summary>
    internal static sbyte* Data(PIblob* @this)
    {
        return *(sbyte**)@this;
    }

    /// <summary>
    /// Reinterprets the mode's int as unsigned, so a stored -1 comes back as 4294967295.
    /// </summary>
    internal static uint GetValue(SyncAccessMode* _Mode)
    {
        return (uint)*(int*)_Mode;
    }

    /// <summary>
    /// Reads the raw code that HasCode and DiffersFromCode compare against.
    /// </summary>
    internal static int GetCode(PIstatus* @this)
    {
        return *(int*)@this;
    }

    /// <summary>
    /// The holder's first 64-bit field is a GCHandle stored as an integer; it is freed and the
    /// field is zeroed. A second call would turn a zero IntPtr into a GCHandle, which throws
    /// InvalidOperationException. So each stored handle must be released once.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void Release(GCHandleHolder* @this)
    {
        GCHandle t_handle = (GCHandle)(new System.IntPtr(*(long*)@this));
        t_handle.Free();
        *(long*)@this = 0L;
    }

    /// <summary>
    /// Reads the handle's target and casts it to MemoryStream. The handle is not freed, so
    /// ownership stays with the holder. A target of another type throws InvalidCastException, and a
    /// null target yields null.
    /// </summary>
    [SecuritySafeCritical]
    internal static MemoryStream GetStream(ConstBufferHolder* @this)
    {
        GCHandle t_bufferHandle = (GCHandle)(new IntPtr(*(long*)@this));
        
        return (MemoryStream)t_bufferHandle.Target;
    }

    /// <summary>
    /// The target string pointer in the first field is the only state that Write, WriteChar and
    /// WriteByte use. So Initialize must run before any of them.
    /// </summary>
    internal static PIUT.LocalStreamSerializer* Initialize(PIUT.LocalStreamSerializer* @this, std.CharString* strObj)
    {
        *(std.CharString**)@this = strObj;
        return (@this);
    }

    /// <summary>
    /// Appends _count characters from _Str and returns the target string, not the serializer.
    /// </summary>
    internal static std.CharString* Write(PIUT.LocalStreamSerializer* @this, sbyte* _Str, long _count)
    {
        AppendChars(*(std.CharString**)@this, _Str, _count);
        return *(std.CharString**)@this;
    }

    internal static void WriteByte(PIUT.ByteWriter* @this, byte obj, PIUT.LocalStreamSerializer* localSerializer)
    {
        AppendChar(*(std.CharString**)localSerializer, (sbyte)obj);
    }

    /// <summary>
    /// Only the low 8 bits of _Ch survive the cast in an unchecked context, so 0x141 is appended as
    /// 0x41.
    /// </summary>
    internal static std.CharString* WriteChar(PIUT.LocalStreamSerializer* @this, int _Ch)
    {
        AppendChar(*(std.CharString**)@this, (sbyte)_Ch);
        return *(std.CharString**)@this;
    }

    /// <summary>
    /// Adds _Pos steps to the array start in the vector's first field, with no bound check.
    /// </summary>
    internal static ArgEntry** ElementAt(std.ArgEntryVector* @this, ulong _Pos)
    {
        return *(ArgEntry***)@this + _Pos;
    }

    /// <summary>
    /// Sets type, direction and mode to None through InitializeArgDesc, so a new descriptor starts
    /// empty.
    /// </summary>
    internal static void Initialize(PIrpcargdesc* @this)
    {
        InitializeArgDesc(@this, PIArgType.None, PIrpcargdesc.PIargdirection.None, PIrpcargdesc.PIargmode.None);
    }

    /// <summary>
    /// Calls the five-argument Read with true and returns the status it was given.
    /// </summary>
    internal static PIstatus* Read(ArgDescArray* @this, PIstatus* status, PIrpcargdesc* elem, uint* idx)
    {
        Read(@this, status, elem, idx, true);
        return status;
    }

    /// <summary>
    /// Treats the comparer as a PInt and returns whatever ordering CompareNames gives for the two
    /// names.
    /// </summary>
    internal static PInt.comparison Compare(NameComparer* @this, PIstring* name1, PIstring* name2)
    {
        return CompareNames((PInt*)@this, name1, name2);
    }

    /// <summary>
    /// Has an empty body, so the descriptor pointer in the slot is left as is.
    /// </summary>
    internal static void Destroy(PIrpcargdesc** _Ptr)
    {
    }

    internal static void Destroy(std.ArgDescAllocator* @this, PIrpcargdesc** _Ptr)
    {
    }

    internal static void DestroyValue(std.ArgDescAllocator* _Alval, PIrpcargdesc** _Pdest)
    {
    }

    /// <summary>
    /// Reinterprets the descriptor as a PIargdesc, which relies on PIrpcargdesc starting with that
    /// layout. ReadArgDesc fills the descriptor and reports through status, which is returned.
    /// </summary>
    internal static PIstatus* Read(PIUT.ArgDescReader* @this, PIstatus* status, PIrpcargdesc* obj, PIUT.GenericRead* localSerializer)
    {
        ReadArgDesc((PIargdesc*)obj, status, localSerializer);
        return status;
    }

    internal static PIrpcargdesc** ElementAt(std.ArgDescVector* @this, ulong _Pos)
    {
        return *(PIrpcargdesc***)@this + _Pos;
    }

    /// <summary>
    /// The write-side mirror of the reader above: it uses the same PIargdesc cast and returns the
    /// status passed in.
    /// </summary>
    internal static PIstatus* Write(PIUT.ArgDescWriter* @this, PIstatus* status, PIrpcargdesc* obj, PIUT.GenericWrite* localSerializer)
    {
        WriteArgDesc((PIargdesc*)obj, status, localSerializer);
        return status;
    }

    internal static void FreeElement(ModuleCall.ModuleRowTemplate* @this, NameAndCode* obj)
    {
        FreeEntry(obj);
    }

    internal static void FreeElement(ModuleCall.ModuleRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Unlike the int and long arrays, descriptor arrays do release each element, through
    /// DestroyArgDesc. This happens whether or not the Every tag is passed.
    /// </summary>
    internal static void DisposeElement(ArgDescArray* @this, PIrpcargdesc* obj, ArgDescArray.Every tag)
    {
        DestroyArgDesc(obj);
    }

    internal static void DisposeElement(ArgDescArray* @this, PIrpcargdesc* obj)
    {
        DestroyArgDesc(obj);
    }

    /// <summary>
    /// Start-plus-offset lookup with no bound check.
    /// </summary>
    internal static PIrpcargdesc** ConstElementAt(std.ArgDescVector* @this, ulong _Pos)
    {
        return *(PIrpcargdesc***)@this + _Pos;
    }

    /// <summary>
    /// The row is not read; the descriptor goes to FreeEntry.
    /// </summary>
    internal static void FreeElement(ModuleCall.ArgDescRow* @this, PIrpcargdesc* obj)
    {
        FreeEntry(obj);
    }

    internal static PIrpcargdesc** Base(std.ArgDescIterator* @this)
    {
        return *(PIrpcargdesc***)@this;
    }

    internal static PIrpcargdesc*** Forward(PIrpcargdesc*** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Swaps the stored descriptor-array pointers only.
    /// </summary>
    internal static void Swap(PIrpcargdesc*** _Left, PIrpcargdesc*** _Right)
    {
        PIrpcargdesc** _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Unconditionally true, so allocators of this type are interchangeable.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.ArgDescAllocator* @this, std.ArgDescAllocator* other)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.ArgDescAllocator* _Left, std.ArgDescAllocator* _Right)
    {
        return false;
    }

    internal static std.ArgDescAllocator* GetAllocator(std.ArgDescVector* @this, std.ArgDescAllocator* _Right)
    {
        return (_Right);
    }

    internal static std.ArgDescIterator* Begin(std.ArgDescVector* @this, std.ArgDescIterator* _Right)
    {
        *(PIrpcargdesc***)_Right = *(PIrpcargdesc***)@this;
        return (_Right);
    }

    /// <summary>
    /// Advances one pointer-sized slot with no end check.
    /// </summary>
    internal static std.ArgDescConstIterator* Increment(std.ArgDescConstIterator* @this)
    {
        ++*(PIrpcargdesc***)@this;
        return (@this);
    }

    internal static std.ArgDescIterator* Increment(std.ArgDescIterator* @this)
    {
        ++*(PIrpcargdesc***)@this;
        return (@this);
    }

    internal static void CheckCompatible(std.ArgDescConstIterator* @this, std.ArgDescConstIterator* _Right)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.ArgDescConstIterator* @this, std.ArgDescConstIterator* _Right)
    {
        return (*(PIrpcargdesc***)@this == *(PIrpcargdesc***)_Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqual(std.ArgDescConstIterator* @this, std.ArgDescConstIterator* _Right)
    {
        return (*(PIrpcargdesc***)@this != *(PIrpcargdesc***)_Right);
    }

    /// <summary>
    /// Records _Parg and ignores the container argument.
    /// </summary>
    internal static std.ArgDescConstIterator* Initialize(std.ArgDescConstIterator* @this, PIrpcargdesc** _Parg, std._Container_base0* _Pvector)
    {
        *(PIrpcargdesc***)@this = _Parg;
        return (@this);
    }

    internal static std.ArgDescIterator* Initialize(std.ArgDescIterator* @this, PIrpcargdesc** _Parg, std._Container_base0* _Pvector)
    {
        *(PIrpcargdesc***)@this = _Parg;
        return (@this);
    }

    internal static PIrpcargdesc** AddressOf(PIrpcargdesc** _Val)
    {
        return (_Val);
    }

    internal static PIrpcargdesc** GetNullPointer(PIrpcargdesc** _Val)
    {
        return null;
    }

    /// <summary>
    /// Same fixed limit as the other pointer vectors.
    /// </summary>
    internal static ulong MaxSize(std.ArgDescAllocator* @this)
    {
        return 2305843009213693951ul;
    }

    internal static ulong MaxSize(std.ArgDescVector* @this)
    {
        return 2305843009213693951ul;
    }

    internal static void OrphanRange(std.ArgDescVector* @this, PIrpcargdesc** first, PIrpcargdesc** last)
    {
    }

    /// <summary>
    /// A null _Ptr means no write. On an exception, the empty two-argument delete runs and the
    /// exception is rethrown.
    /// </summary>
    internal static void Construct(std.ArgDescAllocator* @this, PIrpcargdesc** _Ptr, PIrpcargdesc** _Val)
    {
        PIrpcargdesc** _Where = _Ptr;
        try
        {
            if (null != _Ptr)
                *_Ptr = *_Val;
        }
        catch
        {
            delete(_Where, _Ptr);
            throw;
        }
    }

    internal static void ConstructValue(std.ArgDescAllocator* _Alval, PIrpcargdesc** _Pdest, PIrpcargdesc** _Src)
    {
        PIrpcargdesc** _Where = _Pdest;
        try
        {
            if (null != _Pdest)
                *_Pdest = *_Src;
        }
        catch
        {
            delete(_Where, _Pdest);
            throw;
        }
    }

    internal static PIrpcargdesc** Forward(PIrpcargdesc** _Arg)
    {
        return (_Arg);
    }

    internal static PIrpcargdesc** Dereference(std.ArgDescConstIterator* @this)
    {
        return *(PIrpcargdesc***)@this;
    }

    internal static PIrpcargdesc** Dereference(std.ArgDescIterator* @this)
    {
        return *(PIrpcargdesc***)@this;
    }

    internal static std.ArgDescVector* Forward(std.ArgDescVector* _Arg)
    {
        return (_Arg);
    }

    internal static std.ArgDescVector* MoveAssign(std.ArgDescVector* @this, std.ArgDescVector* _Right)
    {
        AssignRvalue(@this, _Right);
        return (@this);
    }

    internal static std.ArgDescVector* Move(std.ArgDescVector* _Arg)
    {
        return (_Arg);
    }

    [SpecialName]
    internal static std.ArgDescAllocator* Assign(std.ArgDescAllocator* @this, std.ArgDescAllocator* _Right)
    {
        return (@this);
    }

    internal static std.ArgDescAllocator* Assign(std.ArgDescAllocator* _Right)
    {
        return (_Right);
    }

    internal static void Destroy(std.ArgDescVectorStorage* @this)
    {
    }

    internal static void DestroyRange(PIrpcargdesc** _First, PIrpcargdesc** _Last, std.ArgDescAllocator* _Al, std._Scalar_ptr_iterator_tag tag)
    {
    }

    internal static std._Scalar_ptr_iterator_tag PointerCategory(PIrpcargdesc** first, PIrpcargdesc** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static void DestroyRange(PIrpcargdesc** _First, PIrpcargdesc** _Last, std.ArgDescAllocator* _Al)
    {
    }

    internal static void DestroyElements(std.ArgDescVector* @this, PIrpcargdesc** _First, PIrpcargdesc** _Last)
    {
    }

    /// <summary>
    /// _Count is not used; the block goes to the one-argument delete.
    /// </summary>
    internal static void Deallocate(std.ArgDescAllocator* @this, PIrpcargdesc** _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Has an empty body, so the comparer needs no teardown here.
    /// </summary>
    internal static void Destroy(NameComparer* @this)
    {
    }

    /// <summary>
    /// Follows the same two-step pattern as the PIvariant version. FreeUserToken always runs, and
    /// bit 0 of technique adds the delete of the token itself.
    /// </summary>
    internal static void* DeletingDestroy(PIusertoken* _DATA_, uint technique)
    {
        FreeUserToken(_DATA_);
        if ((technique & 1) != 0)
            delete(_DATA_);
        return (_DATA_);
    }

    internal static void FreeElement(TokenCall.TokenRow* @this, uint* obj)
    {
        FreeEntry(obj);
    }

    /// <summary>
    /// Has an empty body, so cache entries are not released through the array, with or without the
    /// tag.
    /// </summary>
    internal static void DisposeElement(AuthzCacheArray* @this, PIusertoken.AuthzCacheObj* obj, AuthzCacheArray.Every tag)
    {
    }

    internal static void DisposeElement(AuthzCacheArray* @this, PIusertoken.AuthzCacheObj* obj)
    {
    }

    /// <summary>
    /// Start-plus-offset lookup into the cache pointer array, with no bound check.
    /// </summary>
    internal static PIusertoken.AuthzCacheObj** ElementAt(std.AuthzCacheVector* @this, ulong _Pos)
    {
        return *(PIusertoken.AuthzCacheObj***)@this + _Pos;
    }

    /// <summary>
    /// The row data is not read; the cache object goes to FreeEntry.
    /// </summary>
    internal static void FreeElement(TokenCall.TokenRowData* @this, PIusertoken.AuthzCacheObj* obj)
    {
        FreeEntry(obj);
    }

    internal static PIusertoken.AuthzCacheObj** Base(std.AuthzCacheIterator* @this)
    {
        return *(PIusertoken.AuthzCacheObj***)@this;
    }

    internal static PIusertoken.AuthzCacheObj*** Forward(PIusertoken.AuthzCacheObj*** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Swaps the two stored array pointers, not the cache objects.
    /// </summary>
    internal static void Swap(PIusertoken.AuthzCacheObj*** _Left, PIusertoken.AuthzCacheObj*** _Right)
    {
        PIusertoken.AuthzCacheObj** _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Returns true whatever the arguments are.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(std.AuthzCacheAllocator* @this, std.AuthzCacheAllocator* other)
    {
        return true;
    }
}
