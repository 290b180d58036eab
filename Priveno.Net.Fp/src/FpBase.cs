namespace Priveno.Net.Fp
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base class for entities. It tracks whether an object is being or was serialized
    /// and deserialized.
    /// </summary>
    [Serializable()]
    [DataContract]
    public class FpBase : System.MarshalByRefObject
    {
        #region Privates
        private bool _isSerializing;
        private bool _wasSerialized;
        private bool _isDeserializing;
        private bool _wasDeserialized;
        private bool _isInstantiationComplete;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the base class.
        /// </summary>
        public FpBase(){ }
        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates if the current object is actively being serialized.
        /// </summary>
        [IgnoreDataMember]
        protected bool IsSerializing
        {
            get { return _isSerializing; }
        }

        /// <summary>
        /// Indicates that the current object was serialized at some stage.
        /// </summary>
        [IgnoreDataMember]
        public bool WasSerialized
        {
            get { return _wasSerialized; }
        }
        /// <summary>
        /// Indicates if the current object is actively being deserialized.
        /// </summary>
        [IgnoreDataMember]
        protected bool IsDeserializing
        {
            get { return _isDeserializing; }
        }

        /// <summary>
        /// Indicates that the current object was deserialized at some stage.
        /// </summary>
        [IgnoreDataMember]
        public bool WasDeserialized
        {
            get { return _wasDeserialized; }

        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The runtime calls these four hooks around serialization; the flags are set here because
        /// the fields themselves are never written out.
        /// </summary>
        [OnSerializing]
        protected void PreSerialize(System.Runtime.Serialization.StreamingContext c)
        {
            _isSerializing = true;
        }

        [OnSerialized]
        protected void PostSerialize(System.Runtime.Serialization.StreamingContext c)
        {
            // The flag is cleared only if it was set, so an OnSerialized call without its
            // OnSerializing partner still marks the object as serialized.
            if (IsSerializing) _isSerializing = false;
            _wasSerialized = true;
        }

        [OnDeserializing]
        protected void PreDeserialize(System.Runtime.Serialization.StreamingContext c)
        {
            // _isInstantiationComplete is set only after a deserialization ends, so a second
            // deserialization into the same instance throws rather than running again.
            if (!_isInstantiationComplete)
            {
                _isDeserializing = true;
            }
            else
            {
                throw new InvalidOperationException("For deserialization only. Cannot call after constructor has executed.");
            }
        }

        [OnDeserialized]
        protected void PostDeserialize(System.Runtime.Serialization.StreamingContext c)
        {
            if (IsDeserializing) _isDeserializing = false;
            _wasDeserialized = true;
            // From this point on, any later OnDeserializing call on the object is refused.
            _isInstantiationComplete = true;
        }
        #endregion
    }
}
