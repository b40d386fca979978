/*
 * Wraps System.WeakReference with a typed Get and adds static helpers that accept a null wrapper.
 * It also has implicit conversions to and from T, and true/false operators so a wrapper can be
 * tested directly in a condition. Equality compares the live targets, not the wrappers. Two
 * distinct wrappers are equal when they point at the same object or when both have lost their
 * targets. A comparison with a plain object is true only when that object is another wrapper.
 */
using JetBrains.Annotations;

namespace Mimenia.SDK
{
    public class WeakReference<T> : System.WeakReference
        where T : class
    {
        public WeakReference(T _value) : base(_value)
        {
        }

        [CanBeNull]
        public T Get()
        {
            // The "as" cast makes a target of another type read as null, the same as a target that
            // has been collected.
            return Target as T;
        }

        public bool Exists()
        {
            return Get() != null;
        }


        [CanBeNull]
        public static T Get(WeakReference<T> _ref)
        {
            // ReferenceEquals avoids the overloaded == operator, which would route back through
            // Get.
            if (ReferenceEquals(_ref, null))
            {
                return null;
            }
            return _ref.Get();
        }

        public static bool Exists(WeakReference<T> _ref)
        {
            return Get(_ref) != null;
        }

        public void Set(T _value)
        {
            Target = _value;
        }

        public override bool Equals(object obj)
        {
            // This resolves to the (WeakReference<T>, object) operator, so Equals follows the
            // targets and not wrapper identity.
            return this == obj;
        }

        public override int GetHashCode()
        {
            T _value = Get();
            // -1 marks a lost target, so wrappers whose targets are both gone compare equal and
            // also share this hash.
            return _value != null ? _value.GetHashCode() : -1;
        }

        public static implicit operator T(WeakReference<T> _ref)
        {
            // Unlike the static Get, this calls through _ref directly, so the wrapper being
            // converted must not be null.
            return _ref.Get();
        }

        public static implicit operator WeakReference<T>(T _value)
        {
            return new WeakReference<T>(_value);
        }

        public static bool operator ==(WeakReference<T> f1, object f2)
        {
            if (ReferenceEquals(f1, f2))
            {
                return true;
            }

            if (f2 is WeakReference<T>)
            {
                // The cast selects the typed overload, which compares targets. Any other kind of
                // object gives false, even the target itself.
                return f1 == (WeakReference<T>) f2;
            }

            return false;
        }

        public static bool operator !=(WeakReference<T> f1, object f2)
        {
            return !(f1 == f2);
        }

        public static bool operator ==(object f1, WeakReference<T> f2)
        {
            return f2 == f1;
        }

        public static bool operator !=(object f1, WeakReference<T> f2)
        {
            return f2 != f1;
        }

        public static bool operator ==(WeakReference<T> f1, WeakReference<T> f2)
        {
            if (ReferenceEquals(f1, f2))
            {
                return true;
            }

            // Example: two wrappers made from the same object are equal. Once it is collected,
            // both Get calls return null, so they are still equal.
            return Get(f1) == Get(f2);
        }

        public static bool operator !=(WeakReference<T> f1, WeakReference<T> f2)
        {
            return !(f1 == f2);
        }

        /// <summary>
        /// Lets "if (ref)" test whether the target is alive. A null wrapper reads as false.
        /// </summary>
        public static bool operator true(WeakReference<T> _ref)
        {
            return Exists(_ref);
        }

        public static bool operator false(WeakReference<T> _ref)
        {
            return !Exists(_ref);
        }
    }
}
