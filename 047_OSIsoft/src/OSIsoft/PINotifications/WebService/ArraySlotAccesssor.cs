/*
 * Wraps one array element as an accessor, so injection code can read, write and ask the type of a
 * single slot the same way it does for a property or parameter.
 */
using System;

namespace OSIsoft.PINotifications.WebService
{
    internal class ArraySlotAccesssor : IAccessor
    {
        private readonly Array _array;
        private readonly int _index;

        public ArraySlotAccesssor(Array array, int index)
        {
            _array = array;
            _index = index;
        }

        public Type CoreType => _array.GetType().GetElementType();

        public object GetValue()
        {
            return _array.GetValue(_index);
        }

        public void SetValue(object value)
        {
            _array.SetValue(value, _index);
        }
    }
}
