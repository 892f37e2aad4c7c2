internal partial class Module1
{
	/// <summary>
	/// Exchanges the two short* slots that _Left and _Right point at by way of a temporary, and
	/// both arguments must be non-null. The float, IntValue, event, string and value swaps below
	/// follow the same three steps.
	/// </summary>
	internal unsafe static void SwapShortPointers(short*** _Left, short*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	/// <summary>
	/// Returns its argument unchanged. A move here passes on the same address, so no contents are
	/// copied and the caller still deals with the one vector.
	/// </summary>
	internal unsafe static std.ShortPtrVector* MoveShortPtrVector(std.ShortPtrVector* _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// The range [_First, _Last) holds plain short pointers, and the body leaves both the slots and
	/// the shorts they point at as they are.
	/// </summary>
	internal unsafe static void DestroyShortRange(short** _First, short** _Last, std.ShortPtrAllocator* _Al)
	{
	}

	/// <summary>
	/// Reports every pair of allocators of this type as equal, whatever the arguments. In
	/// standard-library terms, memory obtained through one may be released through any other.
	/// </summary>
	internal unsafe static bool FloatPtrAllocatorsEqual(std.FloatPtrAllocator* a, std.FloatPtrAllocator* b)
	{
		return true;
	}

	internal unsafe static void SwapFloatPointers(float*** _Left, float*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	/// <summary>
	/// Same identity pass-through as MoveShortPtrVector, here for float pointer vectors.
	/// </summary>
	internal unsafe static std.FloatPtrVector* MoveFloatPtrVector(std.FloatPtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static void DestroyFloatRange(float** _First, float** _Last, std.FloatPtrAllocator* _Al)
	{
	}

	/// <summary>
	/// Like FloatPtrAllocatorsEqual, this always answers true; both arguments are ignored.
	/// </summary>
	internal unsafe static bool IntValuePtrAllocatorsEqual(std.IntValuePtrAllocator* a, std.IntValuePtrAllocator* b)
	{
		return true;
	}

	internal unsafe static void SwapIntValuePointers(IntValue*** _Left, IntValue*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	internal unsafe static std.IntValuePtrVector* MoveIntValuePtrVector(std.IntValuePtrVector* _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Identity pass-through: the ByteValue vector address comes back untouched.
	/// </summary>
	internal unsafe static std.ByteValuePtrVector* MoveByteValuePtrVector(std.ByteValuePtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static void DestroyByteValueRange(ByteValue** _First, ByteValue** _Last, std.ByteValuePtrAllocator* _Al)
	{
	}

	/// <summary>
	/// Forwarding, like moving, returns the very pointer it was given.
	/// </summary>
	internal unsafe static std.ShortPtrVector* ForwardShortPtrVector(std.ShortPtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static std.FloatPtrVector* ForwardFloatPtrVector(std.FloatPtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static std.IntValuePtrVector* ForwardIntValuePtrVector(std.IntValuePtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static void DestroyIntValueRange(IntValue** _First, IntValue** _Last, std.IntValuePtrAllocator* _Al)
	{
	}

	/// <summary>
	/// Always false, the mirror of the Equal helpers. The short, float and IntValue versions just
	/// below give the same answer for any pair.
	/// </summary>
	internal unsafe static bool ByteValuePtrAllocatorsDiffer(std.ByteValuePtrAllocator* _Left, std.ByteValuePtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static bool ShortPtrAllocatorsDiffer(std.ShortPtrAllocator* _Left, std.ShortPtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static bool FloatPtrAllocatorsDiffer(std.FloatPtrAllocator* _Left, std.FloatPtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static bool IntValuePtrAllocatorsDiffer(std.IntValuePtrAllocator* _Left, std.IntValuePtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static void DestroyStringPtr(std.StringPtrAllocator* a, PIstring** _Ptr)
	{
	}

	internal unsafe static void DestroyValuePtr(std.ValuePtrAllocator* a, PIvalue** _Ptr)
	{
	}

	/// <summary>
	/// Copies the pointer stored at _Val into the slot _Ptr. A null _Ptr skips the write, and _Val
	/// is then not read at all; when _Ptr is set, _Val is dereferenced without a null check.
	/// </summary>
	internal unsafe static void ConstructByteValuePtr(std.ByteValuePtrAllocator* a, ByteValue** _Ptr, ByteValue** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal unsafe static void DestroyByteValuePtr(std.ByteValuePtrAllocator* a, ByteValue** _Ptr)
	{
	}

	/// <summary>
	/// Same guarded copy as ConstructByteValuePtr, for short* slots.
	/// </summary>
	internal unsafe static void ConstructShortPtr(std.ShortPtrAllocator* a, short** _Ptr, short** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal unsafe static void ConstructFloatPtr(std.FloatPtrAllocator* a, float** _Ptr, float** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal unsafe static void ConstructIntValuePtr(std.IntValuePtrAllocator* a, IntValue** _Ptr, IntValue** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal unsafe static void DestroyIntValuePtr(std.IntValuePtrAllocator* a, IntValue** _Ptr)
	{
	}

	/// <summary>
	/// Reads _count chars into _Str from the input stream whose pointer sits in the deserializer's
	/// first field. It then returns that same stream so calls can be chained.
	/// </summary>
	internal unsafe static std.InputStream* DeserializerRead(PIUT.deserializer* a, sbyte* _Str, long _count)
	{
		ReadChars(*(std.InputStream**)a, _Str, _count);
		return *(std.InputStream**)a;
	}

	/// <summary>
	/// Writes a single char per bool, 1 for true and 0 for false, to the output stream held in the
	/// serializer's first field. The a argument is never used.
	/// </summary>
	internal unsafe static void SerializeBool(PIUT._piut_passivate_impl.unmanaged_serializer_bool* a, bool* obj, PIUT.serializer* serializer)
	{
		PutChar(*(std.OutputStream**)serializer, (sbyte)(((*obj == false) ? 0 : 1)));
	}

	/// <summary>
	/// The cast keeps the bit pattern: a byte of 200 goes out as the sbyte -56, and DeserializeByte
	/// turns it back into 200.
	/// </summary>
	internal unsafe static void SerializeByte(PIUT._piut_passivate_impl.unmanaged_serializer_byte* a, byte* obj, PIUT.serializer* serializer)
	{
		PutChar(*(std.OutputStream**)serializer, (sbyte)((*obj)));
	}

	internal unsafe static void SerializeSByte(PIUT._piut_passivate_impl.unmanaged_serializer_sbyte* a, sbyte* obj, PIUT.serializer* serializer)
	{
		PutChar(*(std.OutputStream**)serializer, (*obj));
	}

	/// <summary>
	/// GetChar's int result is cut to its low 8 bits by the byte cast, so 0x1C8 would be stored as
	/// 0xC8 (200).
	/// </summary>
	internal unsafe static void DeserializeByte(PIUT._piut_activate_impl.unmanaged_deserializer_byte* a, byte* obj, PIUT.deserializer* serializer)
	{
		(*obj) = ((byte)GetChar(*(std.InputStream**)serializer));
	}

	/// <summary>
	/// The sbyte cast also keeps only the low 8 bits, but reads them as signed: 0xC8 becomes -56.
	/// </summary>
	internal unsafe static void DeserializeSByte(PIUT._piut_activate_impl.unmanaged_deserializer_sbyte* a, sbyte* obj, PIUT.deserializer* serializer)
	{
		(*obj) = ((sbyte)GetChar(*(std.InputStream**)serializer));
	}

	/// <summary>
	/// The vector's first field is taken as the pointer to its first element. Pointer arithmetic
	/// scales by the element size, so _Pos 3 with 8-byte pointers lands 24 bytes past the start.
	/// _Pos is not checked against the vector's size.
	/// </summary>
	internal unsafe static short** ShortPtrVectorAt(std.ShortPtrVector* a, ulong _Pos)
	{
		return (*(short***)a + _Pos);
	}

	internal unsafe static float** FloatPtrVectorAt(std.FloatPtrVector* a, ulong _Pos)
	{
		return (*(float***)a + _Pos);
	}

	/// <summary>
	/// The output counterpart of DeserializerRead. pObj is read as holding the output stream
	/// pointer in its first field, and that stream is returned after the write.
	/// </summary>
	internal unsafe static std.OutputStream* SerializerWrite(void* pObj, sbyte* _Str, long _Count)
	{
		WriteChars(*(std.OutputStream**)pObj, _Str, _Count);
		return *(std.OutputStream**)pObj;
	}

	/// <summary>
	/// _Ch is narrowed to sbyte, so only its low 8 bits are written: 0x141 goes out as 0x41.
	/// </summary>
	internal unsafe static std.OutputStream* SerializerPut(void* pObj, int _Ch)
	{
		PutChar(*(std.OutputStream**)pObj, (sbyte)(_Ch));
		return *(std.OutputStream**)pObj;
	}

	internal unsafe static std.OutputStream* SerializerStream(void* pObj)
	{
		return *(std.OutputStream**)pObj;
	}

	/// <summary>
	/// Same first-field convention as SerializerWrite, applied to an input stream.
	/// </summary>
	internal unsafe static std.InputStream* StreamRead(void* pObj, sbyte* _Str, long _Count)
	{
		ReadChars(*(std.InputStream**)pObj, _Str, _Count);
		return *(std.InputStream**)pObj;
	}

	/// <summary>
	/// Returns GetChar's int unchanged, unlike the byte readers that narrow it on storing.
	/// </summary>
	internal unsafe static int StreamGet(void* pObj)
	{
		return GetChar(*(std.InputStream**)pObj);
	}

	internal unsafe static std.InputStream* DeserializerStream(void* pObj)
	{
		return *(std.InputStream**)pObj;
	}

	/// <summary>
	/// This reader and each reader or writer wrapper below forward to the matching Read or Write
	/// routine. They return the same status pointer b they received, so the outcome is carried in
	/// b. The reader or writer object a is never touched.
	/// </summary>
	internal unsafe static PIstatus* ByteValueReaderRead(PIUT.ByteValueReader* a, PIstatus* b, ByteValue* obj, PIUT.GenericRead* localSerializer)
	{
		ReadByteValue(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* ByteValueWriterWrite(PIUT.ByteValueWriter* a, PIstatus* b, ByteValue* obj, PIUT.GenericWrite* localSerializer)
	{
		WriteByteValue(obj, b, localSerializer);
		return b;
	}

	/// <summary>
	/// Passes false for the flag ReadValue receives as bIgnoreAnnotation.
	/// </summary>
	internal unsafe static PIstatus* ValueReaderRead(PIUT.ValueReader* a, PIstatus* b, PIvalue* obj, PIUT.GenericRead* localSerializer)
	{
		ReadValue(obj, b, localSerializer, false);
		return b;
	}

	internal unsafe static PIstatus* ValueWriterWrite(PIUT.ValueWriter* a, PIstatus* b, PIvalue* obj, PIUT.GenericWrite* localSerializer)
	{
		WriteValue(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* IntValueReaderRead(PIUT.IntValueReader* a, PIstatus* b, IntValue* obj, PIUT.GenericRead* localSerializer)
	{
		// The IntValue is reinterpreted as a PInt with no conversion. For the read to land in the
		// right fields, the two types must share a layout.
		ReadPInt((PInt*)obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* IntValueWriterWrite(PIUT.IntValueWriter* a, PIstatus* b, IntValue* obj, PIUT.GenericWrite* localSerializer)
	{
		WritePInt((PInt*)obj, b, localSerializer);
		return b;
	}

	/// <summary>
	/// Same 1/0 encoding as SerializeBool, but the bool arrives by value rather than through a
	/// pointer.
	/// </summary>
	internal unsafe static void BoolWriterWrite(PIUT.BoolWriter* a, bool i, PIUT.serializer* localSerializer)
	{
		PutChar(*(std.OutputStream**)localSerializer, (sbyte)(((i == false) ? 0 : 1)));
	}

	internal unsafe static void SByteWriterWrite(PIUT.SByteWriter* a, sbyte obj, PIUT.serializer* localSerializer)
	{
		PutChar(*(std.OutputStream**)localSerializer, obj);
	}

	/// <summary>
	/// Same narrowing as DeserializeByte: only the low 8 bits of GetChar's result reach *obj.
	/// </summary>
	internal unsafe static void ByteReaderRead(PIUT.ByteReader* a, byte* obj, PIUT.deserializer* localSerializer)
	{
		(*obj) = ((byte)GetChar(*(std.InputStream**)localSerializer));
	}

	internal unsafe static void SByteReaderRead(PIUT.SByteReader* a, sbyte* obj, PIUT.deserializer* localSerializer)
	{
		(*obj) = ((sbyte)GetChar(*(std.InputStream**)localSerializer));
	}

	/// <summary>
	/// The serializer's first field is the output stream pointer, and this returns it directly.
	/// </summary>
	internal unsafe static std.OutputStream* SerializerOutputStream(PIUT.serializer* a)
	{
		return *(std.OutputStream**)a;
	}

	internal unsafe static std.InputStream* DeserializerInputStream(PIUT.deserializer* a)
	{
		return *(std.InputStream**)a;
	}

	internal unsafe static int DeserializerGetChar(PIUT.deserializer* a)
	{
		return GetChar(*(std.InputStream**)a);
	}

	/// <summary>
	/// The unchecked iterator is the raw pointer itself, so it is returned as given.
	/// </summary>
	internal unsafe static ByteValue*** UncheckedByteValueIterator(ByteValue*** _Arg)
	{
		return _Arg;
	}

	internal unsafe static short*** UncheckedShortIterator(short*** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Builds and returns a new scalar-pointer tag. Both pointers are ignored; the tag only picks
	/// the tagged DestroyShortRange overload.
	/// </summary>
	internal unsafe static std._Scalar_ptr_iterator_tag ShortPtrCategory(short** a, short** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	/// <summary>
	/// This tagged overload, like the untagged one, leaves the range untouched.
	/// </summary>
	internal unsafe static void DestroyShortRange(short** _First, short** _Last, std.ShortPtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static float*** UncheckedFloatIterator(float*** _Arg)
	{
		return (_Arg);
	}

	internal unsafe static std._Scalar_ptr_iterator_tag FloatPtrCategory(float** a, float** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	internal unsafe static void DestroyFloatRange(float** _First, float** _Last, std.FloatPtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static IntValue*** UncheckedIntValueIterator(IntValue*** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Tag factory for ByteValue pointers, with both arguments unused.
	/// </summary>
	internal unsafe static std._Scalar_ptr_iterator_tag ByteValuePtrCategory(ByteValue** a, ByteValue** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	internal unsafe static void DestroyByteValueRange(ByteValue** _First, ByteValue** _Last, std.ByteValuePtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static std._Scalar_ptr_iterator_tag IntValuePtrCategory(IntValue** a, IntValue** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	internal unsafe static void DestroyIntValueRange(IntValue** _First, IntValue** _Last, std.IntValuePtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	/// <summary>
	/// Destroying one string-pointer slot leaves the slot and the PIstring it points at as they
	/// are. The value, ByteValue and IntValue versions behave alike.
	/// </summary>
	internal unsafe static void DestroyStringSlot(PIstring** _Ptr)
	{
	}

	internal unsafe static void DestroyValueSlot(PIvalue** _Ptr)
	{
	}

	internal unsafe static void DestroyByteValueSlot(ByteValue** _Ptr)
	{
	}

	internal unsafe static void DestroyIntValueSlot(IntValue** _Ptr)
	{
	}

	/// <summary>
	/// An iterator's only state is the element address stored in its first field, and this returns
	/// that address.
	/// </summary>
	internal unsafe static ByteValue** ByteValueIteratorPointer(std.ByteValuePtrIterator* a)
	{
		return *(ByteValue***)a;
	}

	internal unsafe static short** ShortIteratorPointer(std.ShortPtrIterator* a)
	{
		return *(short***)a;
	}

	internal unsafe static float** FloatIteratorPointer(std.FloatPtrIterator* a)
	{
		return *(float***)a;
	}

	internal unsafe static IntValue** IntValueIteratorPointer(std.IntValuePtrIterator* a)
	{
		return *(IntValue***)a;
	}

	/// <summary>
	/// Stream writers take a PIUT.serializer rather than a GenericWrite, but they return b in the
	/// same way.
	/// </summary>
	internal unsafe static PIstatus* PointStreamWriterWrite(PIUT.PointStreamWriter* a, PIstatus* b, PIpoint* obj, PIUT.serializer* localSerializer)
	{
		WritePoint(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* EventStreamWriterWrite(PIUT.EventStreamWriter* a, PIstatus* b, PIevent* obj, PIUT.serializer* localSerializer)
	{
		WriteEvent(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* ValueStreamWriterWrite(PIUT.ValueStreamWriter* a, PIstatus* b, PIvalue* obj, PIUT.serializer* localSerializer)
	{
		WriteValueToStream(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* StringStreamWriterWrite(PIUT.StringStreamWriter* a, PIstatus* b, PIstring* obj, PIUT.serializer* localSerializer)
	{
		// The PIstring is written through WriteBlob by reinterpreting it as a PIblob. String and
		// blob therefore share one stream encoding on this path, while StringStreamReaderRead
		// reads back through ReadString.
		WriteBlob((PIblob*)obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* EventWidStreamWriterWrite(PIUT.EventWidStreamWriter* a, PIstatus* b, PIeventwid* obj, PIUT.serializer* localSerializer)
	{
		WriteEventWid(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* VariantStreamWriterWrite(PIUT.VariantStreamWriter* a, PIstatus* b, PIvariant* obj, PIUT.serializer* localSerializer)
	{
		WriteVariant(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* BlobStreamWriterWrite(PIUT.BlobStreamWriter* a, PIstatus* b, PIblob* obj, PIUT.serializer* localSerializer)
	{
		WriteBlob(obj, b, localSerializer);
		return b;
	}

	/// <summary>
	/// Passes false as ReadEvent's last argument, as ValueReaderRead does for ReadValue.
	/// </summary>
	internal unsafe static PIstatus* EventStreamReaderRead(PIUT.EventStreamReader* a, PIstatus* b, PIevent* obj, PIUT.deserializer* localSerializer)
	{
		ReadEvent(obj, b, localSerializer, false);
		return b;
	}

	internal unsafe static PIstatus* ValueStreamReaderRead(PIUT.ValueStreamReader* a, PIstatus* b, PIvalue* obj, PIUT.deserializer* localSerializer)
	{
		ReadValueFromStream(obj, b, localSerializer, false);
		return b;
	}

	internal unsafe static PIstatus* StringStreamReaderRead(PIUT.StringStreamReader* a, PIstatus* b, PIstring* obj, PIUT.deserializer* localSerializer)
	{
		ReadString(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* EventWidStreamReaderRead(PIUT.EventWidStreamReader* a, PIstatus* b, PIeventwid* obj, PIUT.deserializer* localSerializer)
	{
		ReadEventWid(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* VariantStreamReaderRead(PIUT.VariantStreamReader* a, PIstatus* b, PIvariant* obj, PIUT.deserializer* localSerializer)
	{
		ReadVariant(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* BlobStreamReaderRead(PIUT.BlobStreamReader* a, PIstatus* b, PIblob* obj, PIUT.deserializer* localSerializer)
	{
		ReadBlob(obj, b, localSerializer);
		return b;
	}

	/// <summary>
	/// Returns null; the argument is ignored.
	/// </summary>
	internal unsafe static ByteValue** NullByteValuePtr(ByteValue** a)
	{
		return null;
	}

	internal unsafe static short** NullShortPtr(short** a)
	{
		return null;
	}

	internal unsafe static float** NullFloatPtr(float** a)
	{
		return null;
	}

	internal unsafe static IntValue** NullIntValuePtr(IntValue** a)
	{
		return null;
	}

	/// <summary>
	/// Forwards to WritePtclass, which in turn calls PtclassWrite, so b travels through two
	/// wrappers and comes back unchanged as a pointer.
	/// </summary>
	internal unsafe static PIstatus* PtclassWriterWrite(PIUT.PtclassWriter* a, PIstatus* b, PIptclass* obj, PIUT.GenericWrite* localSerializer)
	{
		WritePtclass(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* WritePtclass(PIptclass* a, PIstatus* b, PIUT.GenericWrite* writer)
	{
		PtclassWrite(a, b, writer);
		return b;
	}

	/// <summary>
	/// The read mirror of WritePtclass: PtclassRead fills a and reports through b.
	/// </summary>
	internal unsafe static PIstatus* ReadPtclass(PIptclass* a, PIstatus* b, PIUT.GenericRead* s)
	{
		PtclassRead(a, b, s);
		return b;
	}

	internal unsafe static PIstatus* WriteValue(PIvalue* a, PIstatus* b, PIUT.GenericWrite* writer)
	{
		PIvalueWrite(a, b, writer);
		return b;
	}

	/// <summary>
	/// bIgnoreAnnotation is handed straight on to PIvalueRead.
	/// </summary>
	internal unsafe static PIstatus* ReadValue(PIvalue* a, PIstatus* b, PIUT.GenericRead* reader, bool bIgnoreAnnotation)
	{
		PIvalueRead(a, b, reader, bIgnoreAnnotation);
		return b;
	}

	/// <summary>
	/// Indexes from the vector's start pointer with no bounds check; _Pos 0 is the first
	/// PIeventwid* slot.
	/// </summary>
	internal unsafe static PIeventwid** EventPtrVectorAt(std.EventPtrVector* a, ulong _Pos)
	{
		return (*(PIeventwid***)a + _Pos);
	}

	/// <summary>
	/// Calls the five-argument ReadElement overload with elem cast to an untyped pointer and true
	/// as the last argument. The result comes back in b.
	/// </summary>
	internal unsafe static PIstatus* ReadElement(ValueStream* a, PIstatus* b, PIvalue* elem, uint* idx)
	{
		ReadElement(a, b, (void*)elem, idx, true);
		return b;
	}

	internal unsafe static PIvalue** ValuePtrVectorAt(std.ValuePtrVector* a, ulong _Pos)
	{
		return (*(PIvalue***)a + _Pos);
	}

	/// <summary>
	/// The string is written through the blob field writer by reinterpreting it as a PIblob, while
	/// the reader below uses ReadStringField.
	/// </summary>
	internal unsafe static PIstatus* StringFieldWriterWrite(PIUT.StringFieldWriter* a, PIstatus* b, PIstring* obj, PIUT.GenericWrite* localSerializer)
	{
		WriteBlobField((PIblob*)obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstatus* StringFieldReaderRead(PIUT.StringFieldReader* a, PIstatus* b, PIstring* obj, PIUT.GenericRead* localSerializer)
	{
		ReadStringField(obj, b, localSerializer);
		return b;
	}

	internal unsafe static PIstring** StringPtrVectorAt(std.StringPtrVector* a, ulong _Pos)
	{
		return (*(PIstring***)a + _Pos);
	}

	/// <summary>
	/// Hands obj to ReleaseObject as an untyped pointer. The holder a is not consulted, so what
	/// happens to obj is decided by ReleaseObject alone. The other Release helpers follow the same
	/// pattern.
	/// </summary>
	internal unsafe static void ReleaseSharedEntry(Holders.SharedEntryHolder* a, SharedEntry* obj)
	{
		ReleaseObject((void*)obj);
	}

	/// <summary>
	/// Reads the first int of the counter and reinterprets it as a uint, so a stored -1 comes back
	/// as 4294967295.
	/// </summary>
	internal unsafe static uint CounterValue(RefCount* a)
	{
		return ((uint)(*(int*)a));
	}

	internal unsafe static void ReleaseBlob(Holders.BlobHolder* a, PIblob* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static void ReleaseNameAndCode(Holders.NameAndCodeHolder* a, NameAndCode* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static void ReleaseVariant(Holders.VariantHolder* a, PIvariant* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static void ReleaseEventWid(Holders.EventWidHolder* a, PIeventwid* obj)
	{
		ReleaseObject((void*)obj);
	}

	/// <summary>
	/// Returns the current element address stored in the event iterator's first field.
	/// </summary>
	internal unsafe static PIeventwid** EventIteratorBase(std.EventPtrIterator* a)
	{
		return *(PIeventwid***)a;
	}

	internal unsafe static PIeventwid*** UncheckedEventIterator(PIeventwid*** _Arg)
	{
		return (_Arg);
	}

	internal unsafe static void SwapEventPointers(PIeventwid*** _Left, PIeventwid*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	/// <summary>
	/// Event allocators are all equal, so the Differ check beside this always answers false.
	/// </summary>
	internal unsafe static bool EventPtrAllocatorsEqual(std.EventPtrAllocator* a, std.EventPtrAllocator* b)
	{
		return true;
	}

	internal unsafe static bool EventPtrAllocatorsDiffer(std.EventPtrAllocator* _Left, std.EventPtrAllocator* _Right)
	{
		return false;
	}

	/// <summary>
	/// Returns the allocator b supplied by the caller; the vector a is not read.
	/// </summary>
	internal unsafe static std.EventPtrAllocator* EventPtrVectorAllocator(std.EventPtrVector* a, std.EventPtrAllocator* b)
	{
		return (b);
	}

	/// <summary>
	/// Copies the vector's first field, its start pointer, into iterator b and returns b.
	/// </summary>
	internal unsafe static std.EventPtrIterator* EventPtrVectorBegin(std.EventPtrVector* a, std.EventPtrIterator* b)
	{
		*(PIeventwid***)b = *(PIeventwid***)a;
		return (b);
	}

	/// <summary>
	/// Advances the stored pointer by one element in place, which is 8 bytes for a 64-bit pointer.
	/// The same iterator is returned, and nothing checks whether the end has been passed.
	/// </summary>
	internal unsafe static std.EventPtrConstIterator* IncrementEventConstIterator(std.EventPtrConstIterator* a)
	{
		(*(PIeventwid***)a)++;
		return (a);
	}

	internal unsafe static std.EventPtrIterator* IncrementEventIterator(std.EventPtrIterator* a)
	{
		(*(PIeventwid***)a)++;
		return (a);
	}

	/// <summary>
	/// No compatibility check is made, and iterators are compared purely by address.
	/// </summary>
	internal unsafe static void CheckEventIteratorCompat(std.EventPtrConstIterator* a, std.EventPtrConstIterator* b)
	{
	}

	/// <summary>
	/// Only the stored element addresses are compared, so two iterators at the same slot are equal
	/// whichever _Pvector they were initialised with.
	/// </summary>
	internal unsafe static bool EventConstIteratorsEqual(std.EventPtrConstIterator* a, std.EventPtrConstIterator* _Right)
	{
		return (*(PIeventwid***)a == *(PIeventwid***)_Right);
	}

	internal unsafe static bool EventConstIteratorsDiffer(std.EventPtrConstIterator* a, std.EventPtrConstIterator* _Right)
	{
		return (*(PIeventwid***)a != *(PIeventwid***)_Right);
	}

	/// <summary>
	/// Stores _Parg as the current position. _Pvector is not recorded anywhere.
	/// </summary>
	internal unsafe static std.EventPtrConstIterator* InitEventConstIterator(std.EventPtrConstIterator* a, PIeventwid** _Parg, std._Container_base0* _Pvector)
	{
		*(PIeventwid***)a = _Parg;
		return (a);
	}

	internal unsafe static std.EventPtrIterator* InitEventIterator(std.EventPtrIterator* a, PIeventwid** _Parg, std._Container_base0* _Pvector)
	{
		*(PIeventwid***)a = _Parg;
		return (a);
	}

	/// <summary>
	/// Yields the slot address rather than the PIeventwid* held in it, so the caller reads or
	/// writes the element through the returned pointer.
	/// </summary>
	internal unsafe static PIeventwid** EventConstIteratorDeref(std.EventPtrConstIterator* a)
	{
		return (*(PIeventwid***)a);
	}

	internal unsafe static PIeventwid** EventIteratorDeref(std.EventPtrIterator* a)
	{
		return (*(PIeventwid***)a);
	}

	internal unsafe static std.EventPtrVector* MoveEventPtrVector(std.EventPtrVector* _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Delegates to MoveAssignEventPtrVector with a as the target and _Right as the source, then
	/// returns a for chaining.
	/// </summary>
	internal unsafe static std.EventPtrVector* AssignEventPtrVector(std.EventPtrVector* a, std.EventPtrVector* _Right)
	{
		MoveAssignEventPtrVector(a, _Right);
		return (a);
	}

	internal unsafe static std.EventPtrVector* ForwardEventPtrVector(std.EventPtrVector* _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Allocator assignment has no state to copy, so this overload and the next both return a.
	/// </summary>
	internal unsafe static std.EventPtrAllocator* EventPtrAllocatorAssign(std.EventPtrAllocator* a, std.EventPtrAllocator* b)
	{
		return (a);
	}

	internal unsafe static std.EventPtrAllocator* EventPtrAllocatorAssign(std.EventPtrAllocator* a)
	{
		return (a);
	}

	internal unsafe static void DestroyEventPtrVectorBase(std.EventPtrVectorBase* a)
	{
	}

	internal unsafe static PIeventwid** EventPtrValue(PIeventwid** _Val)
	{
		return (_Val);
	}

	internal unsafe static PIeventwid** NullEventPtr(PIeventwid** a)
	{
		return null;
	}

	/// <summary>
	/// The tagged and untagged event-range destroys leave every slot as it is.
	/// </summary>
	internal unsafe static void DestroyEventRange(PIeventwid** _First, PIeventwid** _Last, std.EventPtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static std._Scalar_ptr_iterator_tag EventPtrCategory(PIeventwid** a, PIeventwid** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	internal unsafe static void DestroyEventRange(PIeventwid** _First, PIeventwid** _Last, std.EventPtrAllocator* _Al)
	{
	}

	internal unsafe static void DestroyEventPtrVectorRange(std.EventPtrVector* a, PIeventwid** _First, PIeventwid** _Last)
	{
	}

	/// <summary>
	/// Frees the block with delete. The element count in the third argument plays no part in that
	/// and is ignored.
	/// </summary>
	internal unsafe static void DeallocateEventPtrs(std.EventPtrAllocator* a, PIeventwid** _Ptr, ulong __unnamed001)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// 2305843009213693951 equals ulong.MaxValue / 8, that is 2^61 - 1, so this count times 8 still
	/// fits in a ulong. EventPtrVectorMaxSize returns the same figure.
	/// </summary>
	internal unsafe static ulong EventPtrAllocatorMaxSize(std.EventPtrAllocator* a)
	{
		return (2305843009213693951ul);
	}

	internal unsafe static ulong EventPtrVectorMaxSize(std.EventPtrVector* a)
	{
		return (2305843009213693951ul);
	}

	internal unsafe static void OrphanEventPtrRange(std.EventPtrVector* a, PIeventwid** b, PIeventwid** e)
	{
	}

	/// <summary>
	/// Writes *_Val into *_Ptr only when _Ptr is non-null.
	/// </summary>
	internal unsafe static void ConstructEventPtr(std.EventPtrAllocator* a, PIeventwid** _Ptr, PIeventwid** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	/// <summary>
	/// Same guarded copy as ConstructEventPtr, with _Src as the source and _Pdest as the
	/// destination.
	/// </summary>
	internal unsafe static void CopyConstructEventPtr(std.EventPtrAllocator* _Alval, PIeventwid** _Pdest, PIeventwid** _Src)
	{
		if (_Pdest != null)
		{
			*_Pdest = *_Src;
		}
	}

	internal unsafe static PIeventwid** EventPtrArg(PIeventwid** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Same unchecked addressing as EventPtrVectorAt: the start pointer plus _Pos slots.
	/// </summary>
	internal unsafe static PIeventwid** EventPtrVectorItem(std.EventPtrVector* a, ulong _Pos)
	{
		return (*(PIeventwid***)a + _Pos);
	}

	internal unsafe static void ReleaseUInt(Holders.UIntHolder* a, uint* obj)
	{
		ReleaseObject((void*)obj);
	}

	/// <summary>
	/// Like the other Release helpers, this passes the cache object to ReleaseObject and ignores
	/// the holder.
	/// </summary>
	internal unsafe static void ReleaseAuthzCacheObj(Holders.AuthzCacheObjHolder* a, PIusertoken.AuthzCacheObj* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static void ReleaseString(Holders.StringHolder* a, PIstring* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static PIstring** StringIteratorBase(std.StringPtrIterator* a)
	{
		return *(PIstring***)a;
	}

	internal unsafe static PIstring*** UncheckedStringIterator(PIstring*** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Pointer swap for string slots, identical in steps to the short version.
	/// </summary>
	internal unsafe static void SwapStringPointers(PIstring*** _Left, PIstring*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	internal unsafe static bool StringPtrAllocatorsEqual(std.StringPtrAllocator* a, std.StringPtrAllocator* b)
	{
		return true;
	}

	internal unsafe static bool StringPtrAllocatorsDiffer(std.StringPtrAllocator* _Left, std.StringPtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static std.StringPtrAllocator* StringPtrVectorAllocator(std.StringPtrVector* a, std.StringPtrAllocator* b)
	{
		return (b);
	}

	/// <summary>
	/// String counterpart of EventPtrVectorBegin: the vector's start pointer is copied into b.
	/// </summary>
	internal unsafe static std.StringPtrIterator* StringPtrVectorBegin(std.StringPtrVector* a, std.StringPtrIterator* b)
	{
		*(PIstring***)b = *(PIstring***)a;
		return (b);
	}

	/// <summary>
	/// Moves the const iterator on by one PIstring* slot with no end check.
	/// </summary>
	internal unsafe static std.StringPtrConstIterator* IncrementStringConstIterator(std.StringPtrConstIterator* a)
	{
		(*(PIstring***)a)++;
		return (a);
	}

	internal unsafe static std.StringPtrIterator* IncrementStringIterator(std.StringPtrIterator* a)
	{
		(*(PIstring***)a)++;
		return (a);
	}

	internal unsafe static void CheckStringIteratorCompat(std.StringPtrConstIterator* a, std.StringPtrConstIterator* b)
	{
	}

	/// <summary>
	/// String iterators are equal exactly when their stored addresses match.
	/// </summary>
	internal unsafe static bool StringConstIteratorsEqual(std.StringPtrConstIterator* a, std.StringPtrConstIterator* _Right)
	{
		return (*(PIstring***)a == *(PIstring***)_Right);
	}

	internal unsafe static bool StringConstIteratorsDiffer(std.StringPtrConstIterator* a, std.StringPtrConstIterator* _Right)
	{
		return (*(PIstring***)a != *(PIstring***)_Right);
	}

	internal unsafe static std.StringPtrConstIterator* InitStringConstIterator(std.StringPtrConstIterator* a, PIstring** _Parg, std._Container_base0* _Pvector)
	{
		*(PIstring***)a = _Parg;
		return (a);
	}

	/// <summary>
	/// Records only _Parg; the owning vector pointer is dropped.
	/// </summary>
	internal unsafe static std.StringPtrIterator* InitStringIterator(std.StringPtrIterator* a, PIstring** _Parg, std._Container_base0* _Pvector)
	{
		*(PIstring***)a = _Parg;
		return (a);
	}

	internal unsafe static PIstring** StringConstIteratorDeref(std.StringPtrConstIterator* a)
	{
		return ((*(PIstring***)a));
	}

	internal unsafe static PIstring** StringIteratorDeref(std.StringPtrIterator* a)
	{
		return ((*(PIstring***)a));
	}

	internal unsafe static std.StringPtrVector* MoveStringPtrVector(std.StringPtrVector* _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Move-assigns _Right into a through MoveAssignStringPtrVector and returns a.
	/// </summary>
	internal unsafe static std.StringPtrVector* AssignStringPtrVector(std.StringPtrVector* a, std.StringPtrVector* _Right)
	{
		MoveAssignStringPtrVector(a, _Right);
		return (a);
	}

	internal unsafe static std.StringPtrVector* ForwardStringPtrVector(std.StringPtrVector* _Arg)
	{
		return (_Arg);
	}

	internal unsafe static std.StringPtrAllocator* StringPtrAllocatorAssign(std.StringPtrAllocator* a, std.StringPtrAllocator* b)
	{
		return (a);
	}

	internal unsafe static std.StringPtrAllocator* StringPtrAllocatorAssign(std.StringPtrAllocator* a)
	{
		return (a);
	}

	internal unsafe static void DestroyStringPtrVectorBase(std.StringPtrVectorBase* a)
	{
	}

	internal unsafe static PIstring** StringPtrValue(PIstring** _Val)
	{
		return (_Val);
	}

	internal unsafe static PIstring** NullStringPtr(PIstring** a)
	{
		return null;
	}

	internal unsafe static void DestroyStringRange(PIstring** _First, PIstring** _Last, std.StringPtrAllocator* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static std._Scalar_ptr_iterator_tag StringPtrCategory(PIstring** a, PIstring** b)
	{
		return new std._Scalar_ptr_iterator_tag();
	}

	internal unsafe static void DestroyStringRange(PIstring** _First, PIstring** _Last, std.StringPtrAllocator* _Al)
	{
	}

	internal unsafe static void DestroyStringPtrVectorRange(std.StringPtrVector* a, PIstring** _First, PIstring** _Last)
	{
	}

	/// <summary>
	/// Releases the string-pointer block with delete, ignoring the count.
	/// </summary>
	internal unsafe static void DeallocateStringPtrs(std.StringPtrAllocator* a, PIstring** _Ptr, ulong __unnamed001)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The same 2^61 - 1 limit as the event allocator; StringPtrVectorMaxSize matches it.
	/// </summary>
	internal unsafe static ulong StringPtrAllocatorMaxSize(std.StringPtrAllocator* a)
	{
		return (2305843009213693951ul);
	}

	internal unsafe static ulong StringPtrVectorMaxSize(std.StringPtrVector* a)
	{
		return (2305843009213693951ul);
	}

	internal unsafe static void OrphanStringPtrRange(std.StringPtrVector* a, PIstring** b, PIstring** e)
	{
	}

	/// <summary>
	/// Guarded copy: nothing is written, and _Val is not read, when _Ptr is null.
	/// </summary>
	internal unsafe static void ConstructStringPtr(std.StringPtrAllocator* a, PIstring** _Ptr, PIstring** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal unsafe static void CopyConstructStringPtr(std.StringPtrAllocator* _Alval, PIstring** _Pdest, PIstring** _Src)
	{
		if (_Pdest != null)
		{
			*_Pdest = *_Src;
		}
	}

	internal unsafe static PIstring** StringPtrArg(PIstring** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Unchecked slot address at _Pos from the string vector's start pointer.
	/// </summary>
	internal unsafe static PIstring** StringPtrVectorItem(std.StringPtrVector* a, ulong _Pos)
	{
		return (*(PIstring***)a + _Pos);
	}

	/// <summary>
	/// Both the dispose path and ClearStreamValue reset obj through ResetValue with false. The
	/// DisposeTag only selects this overload, and the stream a is unused.
	/// </summary>
	internal unsafe static void DisposeStreamValue(ValueStream* a, PIvalue* obj, ValueStream.DisposeTag __unnamed001)
	{
		ResetValue(obj, false);
	}

	internal unsafe static void ClearStreamValue(ValueStream* a, PIvalue* obj)
	{
		ResetValue(obj, false);
	}

	internal unsafe static void ReleaseValue(Holders.ValueHolder* a, PIvalue* obj)
	{
		ReleaseObject((void*)obj);
	}

	internal unsafe static PIvalue** ValueIteratorBase(std.ValuePtrIterator* a)
	{
		return *(PIvalue***)a;
	}

	internal unsafe static PIvalue*** UncheckedValueIterator(PIvalue*** _Arg)
	{
		return (_Arg);
	}

	/// <summary>
	/// Exchanges two PIvalue** slots through a temporary, and both arguments must be non-null.
	/// </summary>
	internal unsafe static void SwapValuePointers(PIvalue*** _Left, PIvalue*** _Right)
	{
		var _Tmp = *_Left;
		*_Left = *_Right;
		*_Right = _Tmp;
	}

	/// <summary>
	/// Value allocators always compare equal, and the Differ check below always answers false.
	/// </summary>
	internal unsafe static bool ValuePtrAllocatorsEqual(std.ValuePtrAllocator* a, std.ValuePtrAllocator* b)
	{
		return true;
	}

	internal unsafe static bool ValuePtrAllocatorsDiffer(std.ValuePtrAllocator* _Left, std.ValuePtrAllocator* _Right)
	{
		return false;
	}

	internal unsafe static std.ValuePtrAllocator* ValuePtrVectorAllocator(std.ValuePtrVector* a, std.ValuePtrAllocator* b)
	{
		return (b);
	}

	/// <summary>
	/// Copies the value vector's start pointer into iterator b and returns b.
	/// </summary>
	internal unsafe static std.ValuePtrIterator* ValuePtrVectorBegin(std.ValuePtrVector* a, std.ValuePtrIterator* b)
	{
		*(PIvalue***)b = *(PIvalue***)a;
		return (b);
	}

	internal unsafe static std.ValuePtrConstIterator* IncrementValueConstIterator(std.ValuePtrConstIterator* a)
	{
		(*(PIvalue***)a)++;
		return (a);
	}

	/// <summary>
	/// Advances the stored PIvalue** by one slot and returns the same iterator.
	/// </summary>
	internal unsafe static std.ValuePtrIterator* IncrementValueIterator(std.ValuePtrIterator* a)
	{
		(*(PIvalue***)a)++;
		return (a);
	}

	internal unsafe static void CheckValueIteratorCompat(std.ValuePtrConstIterator* a, std.ValuePtrConstIterator* b)
	{
	}

	/// <summary>
	/// Compares the stored addresses only.
	/// </summary>
	internal unsafe static bool ValueConstIteratorsEqual(std.ValuePtrConstIterator* a, std.ValuePtrConstIterator* _Right)
	{
		return (*(PIvalue***)a == *(PIvalue***)_Right);
	}

	internal unsafe static bool ValueConstIteratorsDiffer(std.ValuePtrConstIterator* a, std.ValuePtrConstIterator* _Right)
	{
		return (*(PIvalue***)a != *(PIvalue***)_Right);
	}

	/// <summary>
	/// Sets the iterator's position to _Parg, leaving _Pvector unrecorded, and returns a.
	/// </summary>
	internal unsafe static std.ValuePtrConstIterator* InitValueConstIterator(std.ValuePtrConstIterator* a, PIvalue** _Parg, std._Container_base0* _Pvector)
	{
		*(PIvalue***)a = _Parg;
		return (a);
	}
}
