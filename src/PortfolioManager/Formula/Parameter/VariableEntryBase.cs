/*
 * Gives formula variable entries an identity driven by Name, while subclasses supply the name,
 * type, display text and default value. The private EqualsStatic helper backs both operators and
 * all three Equals overloads. Hashing uses Name, and both comparer members sort by Name through
 * CompareTo, so a change to the naming rule reaches every equality and ordering path.
 */
namespace PortfolioManager.Formula.Parameter
{
   using System;
   using System.Collections.Generic;

   public abstract class VariableEntryBase : IEquatable<VariableEntryBase>,
                                             IEqualityComparer<VariableEntryBase>,
                                             IComparer<VariableEntryBase>,
                                             IComparable<VariableEntryBase>
   {
      public abstract string Name { get; }

      public abstract Type Type { get; }

      public abstract string TypePrettyPrinted { get; }

      public abstract object DefaultValueAsObject { get;  }

      /// <summary>
      /// Hashing only the name keeps GetHashCode consistent with EqualsStatic; a null Name throws
      /// here.
      /// </summary>
      public override int GetHashCode()
      {
         return Name.GetHashCode();
      }

      /// <summary>
      /// The reference check makes two nulls equal, a single null is unequal, and otherwise names
      /// are compared ordinally with ==, so entries of different subclasses with the same name
      /// count as equal.
      /// </summary>
      private static bool EqualsStatic(VariableEntryBase a, VariableEntryBase b)
      {
         if (ReferenceEquals(a, b))
         {
            return true;
         }

         if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
         {
            return false;
         }

         return a.Name == b.Name;
      }

      public static bool operator ==(VariableEntryBase a, VariableEntryBase b)
      {
         return EqualsStatic(a, b);
      }

      public static bool operator !=(VariableEntryBase a, VariableEntryBase b)
      {
         return !EqualsStatic(a, b);
      }

      public override bool Equals(object obj)
      {
         // Unlike the typed overloads, this one also requires the same runtime type, so two
         // subclasses sharing a name are equal through == but not through Equals(object).
         if (obj == null || GetType() != obj.GetType())
         {
            return false;
         }

         var other = (VariableEntryBase) obj;
         return EqualsStatic(this, other);
      }

      public bool Equals(VariableEntryBase a, VariableEntryBase b)
      {
         return EqualsStatic(a, b);
      }

      public int GetHashCode(VariableEntryBase obj)
      {
         return obj.GetHashCode();
      }

      public bool Equals(VariableEntryBase other)
      {
         return EqualsStatic(this, other);
      }

      public int Compare(VariableEntryBase a, VariableEntryBase b)
      {
         // Comparer.Default sorts null before non-null and otherwise calls CompareTo, so ordering
         // follows Name.
         return Comparer<VariableEntryBase>.Default.Compare(a, b);
      }

      public int CompareTo(VariableEntryBase other)
      {
         // A non-null entry sorts after null; names use string.CompareTo, which is
         // culture-sensitive, unlike the ordinal equality check.
         if (ReferenceEquals(other, null))
         {
            return 1;
         }

         return Name.CompareTo(other.Name);
      }
   }
}
