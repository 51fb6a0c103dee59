/*
 * Model objects that broadcast a ModelChangedMessage through the MVVM Light Messenger for every
 * property change, except while Assign copies properties. Clone builds a new instance of the
 * runtime type and fills it through Assign. The suppression flag is static, so it applies to all
 * instances at once.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Model.Message;


namespace GaugeBuilder.Model.Components
{
    public abstract class ComponentModelBase : ObservableObject, ICloneable
    {
        /// <summary>
        /// Shared across all instances; while true, no instance sends change messages.
        /// </summary>
        private static bool _IsAssigning;
        public ComponentModelBase()
        {
            PropertyChanged += _PropertyChanged;
        }

        public object Clone()
        {
            try
            {
                // Needs a public parameterless constructor on the runtime type.
                var clone = Activator.CreateInstance(GetType()) as ComponentModelBase;
                Assign(this, clone);
                return clone;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        ~ComponentModelBase()
        {
            PropertyChanged -= _PropertyChanged;
        }
        
        
        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_IsAssigning)
            {
                // The message carries the model that changed and the property name.
                Messenger.Default.Send(new ModelChangedMessage(sender, e.PropertyName));
            }
        }

        /// <summary>
        /// Copies every public instance property that can be both read and written, taken from the
        /// source's runtime type. The target must expose those properties, or SetValue throws.
        /// Reference values are shared, not deep-copied.
        /// </summary>
        public static void Assign(object source, object target)
        {
            _IsAssigning = true;
            var bindingFlags = BindingFlags.Instance | BindingFlags.Public;
            var properties = source.GetType().GetProperties(bindingFlags);
            foreach (var prop in properties)
            {
                if (prop.CanRead && prop.CanWrite)
                {
                    var val = prop.GetValue(source, null);
                    prop.SetValue(target, val, null);
                }
            }
            _IsAssigning = false;
        }
    }
}
