namespace PortfolioManager.Util
{
    using System;
    using System.Collections.Generic;

    ///<summary>
    ///     Base class for Type Safe Integer based key
    ///</summary>
    public abstract class TypeSafeIntKeyBase : IEquatable<TypeSafeIntKeyBase>, IEqualityComparer<TypeSafeIntKeyBase>, IComparer<TypeSafeIntKeyBase>,
                                               IComparable<TypeSafeIntKeyBase>
    {
        /// <summary>
        /// Readonly so a key's hash code never changes while it sits in a dictionary or set.
        /// </summary>
        private readonly int key;

        protected TypeSafeIntKeyBase(int key)
        {
            this.key = key;
        }

        public int Key
        {
            get
            {
                return key;
            }
        }

        ///<summary>
        ///     Serves as a hash function for a particular type.
        ///</summary>
        ///<returns>
        ///     A hash code for the current <see cref="System.Object" />.
        ///</returns>

        #region Public Methods
        public override int GetHashCode()
        {
            // Hashes only the integer, matching StaticEquals, which compares only Key; two keys of
            // different subclasses with the same integer share a hash.
            return Key.GetHashCode();
        }
        #endregion

        ///<summary>
        ///     Checking if the two type safe keys are the same
        ///</summary>
        ///<param name="a"></param>
        ///<param name="b"></param>
        ///<returns></returns>
        private static bool StaticEquals(TypeSafeIntKeyBase a, TypeSafeIntKeyBase b)
        {
            // Same reference, or both null, counts as equal, so null == null is true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // Exactly one side is null here; checking it before reading Key avoids a null
            // dereference.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Equality rests on the integer alone and ignores the runtime type, so the operators
            // and the typed Equals treat keys of different subclasses with the same number as
            // equal.
            return a.Key == b.Key;
        }

        ///<summary>
        ///     Compares the two objects to see if they are the same
        ///</summary>
        ///<param name="a"></param>
        ///<param name="b"></param>
        ///<returns></returns>
        public static bool operator ==(TypeSafeIntKeyBase a, TypeSafeIntKeyBase b)
        {
            return StaticEquals(a, b);
        }

        ///<summary>
        ///     Compares the two objects to see if they are NOT the same
        ///</summary>
        ///<param name="a"></param>
        ///<param name="b"></param>
        ///<returns></returns>
        public static bool operator !=(TypeSafeIntKeyBase a, TypeSafeIntKeyBase b)
        {
            return !StaticEquals(a, b);
        }

        ///<summary>
        ///     Compares the object to see if they are the same return true if so
        ///</summary>
        ///<param name="a"></param>
        ///<returns></returns>
        public override bool Equals(Object a)
        {
            // Unlike the typed overloads, this override demands the same runtime type, so a key of
            // one subclass never equals a key of another here even with matching integers.
            if (a != null && GetType() == a.GetType())
            {
                TypeSafeIntKeyBase typeKey = (TypeSafeIntKeyBase)a;
                return StaticEquals(this, typeKey);
            }

            return false;
        }

        #region IEquatable


        public bool Equals(TypeSafeIntKeyBase a)
        {
            return StaticEquals(this, a);
        }
        #endregion

        #region IEqualityComparer



        ///<summary>
        ///     Uses the static method to test the a against b
        ///</summary>
        ///<param name="a"></param>
        ///<param name="b"></param>
        ///<returns></returns>
        public bool Equals(TypeSafeIntKeyBase a, TypeSafeIntKeyBase b)
        {
            return StaticEquals(a, b);
        }

        ///<summary>
        ///     Returns serves as a hash function for a particular type.
        ///</summary>
        ///<param name="a"> The object</param>
        ///<returns>
        ///     A hash code for the current <see cref="System.Object" />.
        ///</returns>
        public int GetHashCode(TypeSafeIntKeyBase a)
        {
            // Throws on a null argument, because GetHashCode is called on it.
            return a.GetHashCode();
        }
        #endregion

        ///<summary>
        ///      Compares the object to see if they are the same and returns -1 or 0 or 1
        ///</summary>
        ///<param name="a"></param>
        ///<param name="b"></param>
        ///<returns></returns>
        public int Compare(TypeSafeIntKeyBase a, TypeSafeIntKeyBase b)
        {
            // Falls back to CompareTo through the default comparer, which orders null before any
            // key.
            return Comparer<TypeSafeIntKeyBase>.Default.Compare(a, b);
        }

        ///<summary>
        ///     Compares to objects to see who is larger
        ///</summary>
        ///<param name="a"></param>
        ///<returns></returns>
        public int CompareTo(TypeSafeIntKeyBase a)
        {
            // A null argument sorts before this key, following the usual IComparable convention.
            if (a == null)
            {
                return 1;
            }

            return Key.CompareTo(a.Key);
        }
    }
}
