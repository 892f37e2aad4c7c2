/*
 * Keeps the parent event frames of an event frame, at most two, each paired with a reference type.
 * It does this through three states: NoParents, OneParent and TwoParents. The change methods never
 * alter the parent IDs of an existing instance. Each returns the instance to use next, either a
 * new one or the same one, so callers must store the result. Slot 2 is filled only when slot 1 is
 * filled, so removing parent 1 from two parents shifts parent 2 into slot 1. The getters resolve
 * parent objects and reference types on demand and cache them in the instance fields, which is the
 * only state they change.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using System;

namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Base of the three parent states; callers hold one instance and replace it with the value
    /// each change method returns.
    /// </summary>
    internal abstract class EventFrameParents
    {
        public abstract bool HasParent1 { get; }
        public abstract bool HasParent2 { get; }

        public abstract Guid Parent1Id { get; }
        public abstract Guid Parent1RefTypeId { get; }

        public abstract Guid Parent2Id { get; }
        public abstract Guid Parent2RefTypeId { get; }

        public abstract AFEventFrame GetParent1(AFDatabase database);
        public abstract AFReferenceType GetParent1RefType(AFDatabase database, bool inLoad);

        public abstract AFEventFrame GetParent2(AFDatabase database);
        public abstract AFReferenceType GetParent2RefType(AFDatabase database, bool inLoad);

        public abstract EventFrameParents RemoveParent1();
        public abstract EventFrameParents RemoveParent2();

        public abstract EventFrameParents InsertParent1(AFEventFrame newParent1, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType);
        public abstract EventFrameParents PromoteParent2(AFEventFrame newParent2, AFDeferredObjectWithLoad<AFReferenceType> newParent2RefType);

        public abstract EventFrameParents ReplaceParent1(AFEventFrame newParent1, Guid newParent1Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType);
        public abstract EventFrameParents ReplaceParent2(AFEventFrame newParent2, Guid newParent2Id, AFDeferredObjectWithLoad<AFReferenceType> newParent2RefType);

        /// <summary>
        /// Works by ID alone and passes a null event frame, so GetParent1 must later find the frame
        /// through the database. An empty Guid means "no parent 1" and removes the slot instead.
        /// </summary>
        public EventFrameParents WithParent1(Guid newParent1Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
        {
            if (newParent1Id != Guid.Empty)
                return ReplaceParent1(null, newParent1Id, newParent1RefType);
            else
                return this.RemoveParent1();
        }

        /// <summary>
        /// As WithParent1, but for slot 2. When the current state is None, a non-empty ID reaches
        /// NoParents.ReplaceParent2, which throws InvalidOperationException.
        /// </summary>
        public EventFrameParents WithParent2(Guid newParent2Id, AFDeferredObjectWithLoad<AFReferenceType> newParent2RefType)
        {
            if (newParent2Id != Guid.Empty)
                return ReplaceParent2(null, newParent2Id, newParent2RefType);
            else
                return this.RemoveParent2();
        }

        /// <summary>
        /// True when a slot is free or the ID is already a parent. For example, with parents A and
        /// B, adding A gives true and adding C gives false. With one parent, any ID gives true.
        /// </summary>
        public bool CanAddParent(Guid newParentId)
        {
            return (!this.HasParent1 || !this.HasParent2 ||
                    newParentId == this.Parent1Id || newParentId == this.Parent2Id);
        }

        /// <summary>
        /// One shared instance serves every frame without parents; NoParents holds no fields, so
        /// sharing it has no side effects.
        /// </summary>
        public static EventFrameParents None { get; } = new NoParents();

        /// <summary>
        /// State with both slots empty; every ID reads as Guid.Empty and every getter returns null
        /// without a lookup.
        /// </summary>
        private class NoParents : EventFrameParents
        {
            public override bool HasParent1 { get { return false; } }
            public override bool HasParent2 { get { return false; } }

            public override Guid Parent1Id { get { return Guid.Empty; } }
            public override Guid Parent1RefTypeId { get { return Guid.Empty; } }

            public override Guid Parent2Id { get { return Guid.Empty; } }
            public override Guid Parent2RefTypeId { get { return Guid.Empty; } }

            public override AFEventFrame GetParent1(AFDatabase database)
            {
                return null;
            }

            public override AFReferenceType GetParent1RefType(AFDatabase database, bool inLoad)
            {
                return null;
            }


            public override AFEventFrame GetParent2(AFDatabase database)
            {
                return null;
            }

            public override AFReferenceType GetParent2RefType(AFDatabase database, bool inLoad)
            {
                return null;
            }

            /// <summary>
            /// Nothing to remove, so the same shared instance comes back.
            /// </summary>
            public override EventFrameParents RemoveParent1()
            {
                return this;
            }

            public override EventFrameParents RemoveParent2()
            {
                return this;
            }

            /// <summary>
            /// Uses the single-argument OneParent constructor, which reads newParent.ID, so
            /// newParent must not be null here.
            /// </summary>
            public override EventFrameParents InsertParent1(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                return new OneParent(newParent, newParent1RefType);
            }

            /// <summary>
            /// There is no parent 2 to move up into slot 1, so this state rejects the call.
            /// </summary>
            public override EventFrameParents PromoteParent2(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                throw new InvalidOperationException();
            }

            public override EventFrameParents ReplaceParent1(AFEventFrame newParent1, Guid newParent1Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                return new OneParent(newParent1, newParent1Id, newParent1RefType);
            }

            /// <summary>
            /// Slot 2 can't be filled while slot 1 is empty, so this throws rather than creating a
            /// state with only a second parent.
            /// </summary>
            public override EventFrameParents ReplaceParent2(AFEventFrame newParent2, Guid newParent2Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                throw new InvalidOperationException();
            }
        }

        private sealed class OneParent : EventFrameParents
        {
            /// <summary>
            /// Takes the ID from the event frame itself, so parent1 must be non-null.
            /// </summary>
            public OneParent(AFEventFrame parent1, AFDeferredObjectWithLoad<AFReferenceType> parent1RefType)
                : this(parent1, parent1.ID, parent1RefType)
            {
            }

            /// <summary>
            /// Allows a null event frame with only its ID; GetParent1 then resolves the object on
            /// first use.
            /// </summary>
            public OneParent(AFEventFrame parent1, Guid parent1Id, AFDeferredObjectWithLoad<AFReferenceType> parent1RefType)
            {
                this.Parent1Id = parent1Id;
                _parent1 = parent1;
                _parent1RefType = parent1RefType;
            }

            public override bool HasParent1 { get { return true; } }

            public override bool HasParent2 { get { return false; } }

            /// <summary>
            /// Set once in the constructor; unlike the cached object fields it never changes.
            /// </summary>
            public override Guid Parent1Id { get; }

            /// <summary>
            /// Read from the current deferred reference type, so the value follows any replacement
            /// that GetParent1RefType stores.
            /// </summary>
            public override Guid Parent1RefTypeId { get { return _parent1RefType.ID; } }

            public override Guid Parent2Id { get { return Guid.Empty; } }

            public override Guid Parent2RefTypeId { get { return Guid.Empty; } }

            /// <summary>
            /// Returns the cached frame unless it is null or deleted. Otherwise it finds the frame
            /// by Parent1Id in the database's PISystem and caches the result, which may itself be
            /// null. With no database, or when Parent1Id equals the database's own ID, it returns
            /// null without a lookup.
            /// </summary>
            public override AFEventFrame GetParent1(AFDatabase database)
            {
                AFEventFrame parent1 = _parent1;
                if (parent1 == null || parent1.IsDeleted)
                {
                    if (database == null || this.Parent1Id == database.ID)
                        return null;

                    parent1 = AFEventFrame.FindEventFrame(database.PISystem, this.Parent1Id);
                    _parent1 = parent1;
                }
                return parent1;
            }

            /// <summary>
            /// A deleted deferred reference type is looked up again by its ID in the database's
            /// deferred lookup and cached. Parent1RefTypeId is read before the field is
            /// overwritten, so the old ID is the lookup key. Without a database the deleted object
            /// is used as it is.
            /// </summary>
            public override AFReferenceType GetParent1RefType(AFDatabase database, bool inLoad)
            {
                AFDeferredObjectWithLoad<AFReferenceType> parent1RefType = _parent1RefType;
                if (database != null && parent1RefType.IsDeleted)
                {
                    parent1RefType = database.DeferredReferenceTypeLookup[Parent1RefTypeId];
                    _parent1RefType = parent1RefType;
                }
                return parent1RefType.GetObject(inLoad);
            }

            public override AFEventFrame GetParent2(AFDatabase database)
            {
                return null;
            }

            public override AFReferenceType GetParent2RefType(AFDatabase database, bool inLoad)
            {
                return null;
            }

            /// <summary>
            /// Removing the only parent leads back to the shared empty state.
            /// </summary>
            public override EventFrameParents RemoveParent1()
            {
                return None;
            }

            /// <summary>
            /// Slot 2 is already empty, so the same instance is kept.
            /// </summary>
            public override EventFrameParents RemoveParent2()
            {
                return this;
            }

            /// <summary>
            /// The new parent takes slot 1 and the current parent moves to slot 2 with its cached
            /// object and reference type.
            /// </summary>
            public override EventFrameParents InsertParent1(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParentRefType)
            {
                return new TwoParents(newParent, newParent.ID, newParentRefType, _parent1, Parent1Id, _parent1RefType);
            }

            /// <summary>
            /// No parent 2 exists to move up, so the result holds only the new parent in slot 1,
            /// and the current parent 1 is not carried over.
            /// </summary>
            public override EventFrameParents PromoteParent2(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParentRefType)
            {
                return new OneParent(newParent, newParent.ID, newParentRefType);
            }

            public override EventFrameParents ReplaceParent1(AFEventFrame newParent1, Guid newParent1Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                return new OneParent(newParent1, newParent1Id, newParent1RefType);
            }

            /// <summary>
            /// Fills the empty slot 2 and keeps the current parent 1 unchanged in slot 1.
            /// </summary>
            public override EventFrameParents ReplaceParent2(AFEventFrame newParent2, Guid newParent2Id, AFDeferredObjectWithLoad<AFReferenceType> newParent2RefType)
            {
                return new TwoParents(_parent1, Parent1Id, _parent1RefType, newParent2, newParent2Id, newParent2RefType);
            }

            /// <summary>
            /// Cache of the parent object; GetParent1 overwrites it when the held frame is null or
            /// deleted.
            /// </summary>
            private AFEventFrame _parent1;
            /// <summary>
            /// Overwritten by GetParent1RefType when the held reference type is deleted.
            /// </summary>
            private AFDeferredObjectWithLoad<AFReferenceType> _parent1RefType;
        }

        /// <summary>
        /// State with both slots filled; CanAddParent reports false here for any ID that is not
        /// already one of the two.
        /// </summary>
        private sealed class TwoParents : EventFrameParents
        {
            public TwoParents(AFEventFrame parent1, Guid parent1Id, AFDeferredObjectWithLoad<AFReferenceType> parent1RefType, AFEventFrame parent2, Guid parent2Id, AFDeferredObjectWithLoad<AFReferenceType> parent2RefType)
            {
                this.Parent1Id = parent1Id;
                _parent1 = parent1;
                _parent1RefType = parent1RefType;
                this.Parent2Id = parent2Id;
                _parent2 = parent2;
                _parent2RefType = parent2RefType;
            }

            public override bool HasParent1 { get { return true; } }
            public override bool HasParent2 { get { return true; } }

            public override Guid Parent1Id { get; }
            public override Guid Parent1RefTypeId { get { return _parent1RefType.ID; } }

            public override Guid Parent2Id { get; }
            public override Guid Parent2RefTypeId { get { return _parent2RefType.ID; } }

            /// <summary>
            /// Same resolve-and-cache logic as OneParent.GetParent1, applied to slot 1.
            /// </summary>
            public override AFEventFrame GetParent1(AFDatabase database)
            {
                AFEventFrame parent1 = _parent1;
                if (parent1 == null || parent1.IsDeleted)
                {
                    if (database == null || this.Parent1Id == database.ID)
                        return null;

                    parent1 = AFEventFrame.FindEventFrame(database.PISystem, this.Parent1Id);
                    _parent1 = parent1;
                }
                return parent1;
            }

            public override AFReferenceType GetParent1RefType(AFDatabase database, bool inLoad)
            {
                AFDeferredObjectWithLoad<AFReferenceType> parent1RefType = _parent1RefType;
                if (database != null && parent1RefType.IsDeleted)
                {
                    parent1RefType = database.DeferredReferenceTypeLookup[Parent1RefTypeId];
                    _parent1RefType = parent1RefType;
                }
                return parent1RefType.GetObject(inLoad);
            }

            /// <summary>
            /// Same resolve-and-cache logic for slot 2. A null or deleted cached frame triggers a
            /// lookup by Parent2Id unless there is no database or the ID equals the database's ID.
            /// </summary>
            public override AFEventFrame GetParent2(AFDatabase database)
            {
                AFEventFrame parent2 = _parent2;
                if (parent2 == null || parent2.IsDeleted)
                {
                    if (database == null || this.Parent2Id == database.ID)
                        return null;

                    parent2 = AFEventFrame.FindEventFrame(database.PISystem, this.Parent2Id);
                    _parent2 = parent2;
                }
                return parent2;
            }

            /// <summary>
            /// Re-resolves a deleted slot-2 reference type by its existing ID, then caches it
            /// before returning the loaded object.
            /// </summary>
            public override AFReferenceType GetParent2RefType(AFDatabase database, bool inLoad)
            {
                AFDeferredObjectWithLoad<AFReferenceType> parent2RefType = _parent2RefType;
                if (database != null && parent2RefType.IsDeleted)
                {
                    parent2RefType = database.DeferredReferenceTypeLookup[Parent2RefTypeId];
                    _parent2RefType = parent2RefType;
                }
                return parent2RefType.GetObject(inLoad);
            }


            /// <summary>
            /// Parent 2 shifts into slot 1, keeping the rule that slot 2 is never filled alone.
            /// </summary>
            public override EventFrameParents RemoveParent1()
            {
                return new OneParent(_parent2, Parent2Id, _parent2RefType);
            }

            /// <summary>
            /// Drops slot 2 and keeps parent 1 with its cached object and reference type.
            /// </summary>
            public override EventFrameParents RemoveParent2()
            {
                return new OneParent(_parent1, Parent1Id, _parent1RefType);
            }

            /// <summary>
            /// The new parent takes slot 1 and the current parent 1 moves to slot 2. Only two slots
            /// exist, so the current parent 2 is not kept in the result.
            /// </summary>
            public override EventFrameParents InsertParent1(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParentRefType)
            {
                return new TwoParents(newParent, newParent.ID, newParentRefType, _parent1, Parent1Id, _parent1RefType);
            }

            /// <summary>
            /// The current parent 2 moves up to slot 1 and the new parent fills slot 2; the current
            /// parent 1 is not kept.
            /// </summary>
            public override EventFrameParents PromoteParent2(AFEventFrame newParent, AFDeferredObjectWithLoad<AFReferenceType> newParentRefType)
            {
                return new TwoParents(_parent2, Parent2Id, _parent2RefType, newParent, newParent.ID, newParentRefType);
            }

            /// <summary>
            /// Swaps slot 1 only; slot 2 keeps its ID, cached frame and reference type.
            /// </summary>
            public override EventFrameParents ReplaceParent1(AFEventFrame newParent1, Guid newParent1Id, AFDeferredObjectWithLoad<AFReferenceType> newParent1RefType)
            {
                return new TwoParents(newParent1, newParent1Id, newParent1RefType, _parent2, Parent2Id, _parent2RefType);
            }

            /// <summary>
            /// Swaps slot 2 only; slot 1 is carried over unchanged.
            /// </summary>
            public override EventFrameParents ReplaceParent2(AFEventFrame newParent2, Guid newParent2Id, AFDeferredObjectWithLoad<AFReferenceType> newParent2RefType)
            {
                return new TwoParents(_parent1, Parent1Id, _parent1RefType, newParent2, newParent2Id, newParent2RefType);
            }

            /// <summary>
            /// Cached parent objects, refreshed by GetParent1 and GetParent2 when null or deleted.
            /// </summary>
            private AFEventFrame _parent1;
            private AFEventFrame _parent2;
            /// <summary>
            /// Deferred reference types, replaced by the matching getter when found deleted and a
            /// database is given.
            /// </summary>
            private AFDeferredObjectWithLoad<AFReferenceType> _parent1RefType;
            private AFDeferredObjectWithLoad<AFReferenceType> _parent2RefType;
        }
    }
}
