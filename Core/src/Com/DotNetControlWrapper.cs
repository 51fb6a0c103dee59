/*
 * Exposes a WPF control to COM clients by building it lazily from a type name and forwarding
 * context, messenger, topics, messages and id to it. ComGetWrappedControl must run first: it
 * creates and caches the WrappedDotNetControl that every other method reads, and they throw
 * NullReferenceException before it. An explicit Dispose releases the current publisher.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace Core.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F20EE3D0-75B6-4120-B56A-E7B73CCCC462"), ProgId("Core.Com.DotNetControlWrapper"), ComVisible(true)]
    public class DotNetControlWrapper : IDotNetControlWrapper, IDisposable
    {
        private WrappedDotNetControl _wrappedControl;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ComSetContext(IComGlobalAssets context)
        {
            _wrappedControl.GlobalAssets = Adapter.Adapt(context);
        }

        public IComGlobalAssets ComGetContext()
        {
            return Adapter.Adapt(_wrappedControl.GlobalAssets);
        }

        public void ComSetMessenger(IComMessenger messenger)
        {
            // The old publisher is captured before the assignment and disposed once the new one is
            // set; a null or non-disposable publisher is skipped.
            using (_wrappedControl.Publisher as IDisposable)
            {
                _wrappedControl.Publisher = Adapter.Adapt(messenger);
            }
        }

        public IComMessenger ComGetMessenger()
        {
            return Adapter.Adapt(_wrappedControl.Publisher);
        }

        public string[] ComGetSubscribedTopics()
        {
            return _wrappedControl.GetSubscribedTopics();
        }

        public void ComReceiveMessage(IMessage message)
        {
            _wrappedControl.ReceiveMessage(message);
        }

        public string ComGetUid()
        {
            return _wrappedControl.GetUid();
        }

        public WrappedDotNetControl ComGetWrappedControl(string fullWpfControlNameSpace)
        {
            // Later calls return the cached control and ignore the type name.
            if (_wrappedControl != null) return _wrappedControl;

            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or mscorlib.
            var type = Type.GetType(fullWpfControlNameSpace);
            if (type == null) throw new InvalidOperationException("No namespace in executing assembly that matches: " + fullWpfControlNameSpace);

            // The type needs a public parameterless constructor, and a type that is not a
            // FrameworkElement fails this cast with InvalidCastException.
            var control = (FrameworkElement)Activator.CreateInstance(type);
            _wrappedControl = control == null ? null : new WrappedDotNetControl(control);

            if (_wrappedControl == null) throw new InvalidOperationException("Returned null. Unable to create instance of " + type);

            return _wrappedControl;
        }

        ~DotNetControlWrapper()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the publisher; the finalizer passes false and
            // touches no managed objects.
            if (disposing && _wrappedControl != null)
            {
                IDisposable disposable = _wrappedControl.Publisher as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
