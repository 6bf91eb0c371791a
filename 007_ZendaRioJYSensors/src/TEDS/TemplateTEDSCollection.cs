using System;
using System.Collections;
using System.Collections.Generic;
using ZendaRio.JY.Sensors.TEDS.Common;

namespace ZendaRio.JY.Sensors.TEDS
{
    /// <summary>
    /// A collection owning all TemplateTEDS data. It could be enumerated by foreach.
    /// </summary>
    public class TemplateTEDSCollection : ICollection, IEnumerable<TemplateTEDS>
    {
        #region Private fields

        /// <summary>
        /// Holds the array passed in by the constructor as is; every member below reads this one
        /// instance.
        /// </summary>
        private TemplateTEDS[] _templateTEDSArr;

        #endregion

        /// <summary>
        /// The array is kept by reference, not copied, so the caller must not change it afterwards.
        /// </summary>
        internal TemplateTEDSCollection(TemplateTEDS[] templateTEDSArr)
        {
            _templateTEDSArr = templateTEDSArr;
        }

        #region ICollection members

        /// <summary>
        /// Gets the number of elements contained in the TEDSCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Throws NullReferenceException if the collection was built with a null array.
                return _templateTEDSArr.Length;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the ICollection is synchronized (thread-safe).
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the ICollection.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                // Returns this instance, so callers that lock on SyncRoot share the lock with
                // anyone locking the collection itself.
                return this;
            }
        }

        /// <summary>
        /// Copies the elements of the ICollection to an System.Array, starting at a particular System.Array index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from ICollection. The System.Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            // Copies every element, so array must have at least Count free slots from index onward
            // or Array.Copy throws.
            Array.Copy(_templateTEDSArr, 0, array, index, _templateTEDSArr.Length);
        }

        #endregion

        #region IEnumerable members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An System.Collections.Generic.IEnumerator object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TemplateTEDS> GetEnumerator()
        {
            // The cast picks the array's generic enumerator rather than the non-generic one.
            return ((IEnumerable<TemplateTEDS>)_templateTEDSArr).GetEnumerator();
        }

        /// <summary>
        /// Gets Template TEDS at specified index.
        /// </summary>
        /// <param name="index">Index of the Template TEDS.</param>
        /// <returns>The Template TEDS at specified index.</returns>
        public TemplateTEDS this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws IndexOutOfRangeException from the array.
                return _templateTEDSArr[index];
            }
        }

        /// <summary>
        /// Private two-key lookup used only through Get; a linear scan where the first match wins
        /// if IDs repeat.
        /// </summary>
        TemplateTEDS this[int manufactureID, int templateID]
        {
            get
            {
                foreach (var t in _templateTEDSArr)
                {
                    if (t.ManufactureID == manufactureID && t.TemplateID == templateID)
                    {
                        return t;
                    }
                }

                // Lookup by ID throws instead of returning null, so callers don't need a null
                // check.
                throw new KeyNotFoundException(
                    string.Format("Template TEDS with specified ID (Manufacture ID = {0}, Template ID = {1}) was not found in the current TEDS data.",
                                  manufactureID,
                                  templateID));

            }
        }

        /// <summary>
        /// Gets Template TEDS with specified IDs.
        /// </summary>
        /// <param name="manufactureID">IEEE 1451.4 manufacturer ID.</param>
        /// <param name="templateID">IEEE 1451.4 Template ID.</param>
        /// <returns>The Template TEDS with specified IDs.</returns>
        public TemplateTEDS Get(int manufactureID, int templateID)
        {
            return this[manufactureID, templateID];
        }

        #endregion
    }
}
