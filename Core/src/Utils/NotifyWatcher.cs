using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace Core.Utils {

	/// <summary>
	/// Watches the progression of INotifyPropertyChanged instances, allowing subscription and unsubscription to their PropertyChanged events
	/// freely without attaching and detaching event handlers manually.
	/// </summary>
	/// <remarks>
	/// You define all the targets you wish to watch on this instance of the object. Each target has a custom function that compiles from generic
	/// expression trees of type Expression &lt;Func &lt; object &gt;&gt;. These trees must be of a form that you assign a list of events to
	/// handle when your defined targets change - this method converts them into a tree of Func&lt;object&gt;s that never have any way to fail. Use
	/// Equals(X, null) to determine if a target is valid.
	/// </remarks>
	[ComVisible(false)]
	public class NotifyWatcher<T> where T : class {        
		public NotifyWatcher(T root) {
			if(root == null) throw new ArgumentNullException("root");
			if(!(root is INotifyPropertyChanged)) throw new ArgumentException("root");
			
			this.root = new Part {
				GetValue = x => root,
				INotify = true,
			};
			// The root takes its value and subscribes without raising callbacks, because the
			// parent argument is only non-null input for GetValue.
			this.root.AssignPartValues(this, false);
		}

		private readonly Part root;

		/// <summary>
		/// Only a pure member-access chain such as x =&gt; x.A.B is supported. Any other body
		/// leaves members empty, and the callback then lands on the root.
		/// </summary>
		public void Add<TResult>(Expression<Func<T, TResult>> definition, Action<object> propChanged) {
			var member = definition.Body as MemberExpression;
			var members = new List<MemberExpression>();
			while(member != null) {
				// Inserting at the front turns the outer-to-inner expression nesting into
				// root-to-leaf order.
				members.Insert(0, member);
				member = member.Expression as MemberExpression;
			}
			//method: walk the property chain from the root Part, creating a new Part instance for each property of the chain
			//that isn't tracked yet. A Part knows whether its value supports INotifyPropertyChanged, holds a compiled function
			//that retrieves its value from its parent value, and keeps a Dictionary of subproperties by name. Each property in
			//the chain except the last must be declared as INotifyPropertyChanged, else an exception is thrown. The callback is
			//assigned to the last Part in the chain.
			Part parent = root;
			foreach(MemberExpression memberAccess in members) {
				string name = memberAccess.Member.Name;
				// Every intermediate link must notify, otherwise changes below it could not be
				// observed.
				if(!parent.INotify) {
					throw new NotSupportedException(String.Format("{0} does not implement INotifyPropertyChanged, so its child properties cannot be watched", memberAccess.Expression.Type.Name));
				}
				Part existing;
				// Parts are shared by name, so watching x.A.B and x.A.C subscribes to A only once.
				// A second Add for the same full path replaces the earlier callback.
				if(!parent.ChildProperties.TryGetValue(name, out existing)) {
					existing = new Part();
					var param = Expression.Parameter(typeof(object), "input");
					Expression<Func<object, object>> memberAccessor;
					if(memberAccess.Type.IsValueType) {
						//In order to unbox a value type, the runtime expects an implicit cast to the type from object, requiring an added Expression.Convert
						memberAccessor = Expression.Lambda<Func<object, object>>(
							Expression.Convert(
								Expression.Property(Expression.Convert(param, memberAccess.Expression.Type), name), typeof(object)), param);
					} else {
						memberAccessor = Expression.Lambda<Func<object, object>>(Expression.Property(Expression.Convert(param, memberAccess.Expression.Type), name), param);
					}
					existing.INotify = typeof(INotifyPropertyChanged).IsAssignableFrom(memberAccess.Type);
					existing.GetValue = memberAccessor.Compile();
					// Initialises the new Part from the parent's current value without firing the
					// callback.
					existing.AssignPartValues(parent.OldValue, false);
					parent.ChildProperties.Add(name, existing);
				}
				parent = existing;
			}
			//in this final part, do the notification part
			parent.propChangedCallback = propChanged;
		}


		private class Part {
			public bool INotify;
			public Func<object, object> GetValue;
			public readonly Dictionary<string, Part> ChildProperties = new Dictionary<string, Part>();
			public void ChangeNotifier(object sender, PropertyChangedEventArgs e) {
				//get current property definition
				Part childPart;
				// Property names not being watched are ignored. An empty or null PropertyName
				// means all properties changed, so every watched child is read again.
				if(string.IsNullOrEmpty(e.PropertyName)) {
					foreach(Part part in ChildProperties.Values)
						part.AssignPartValues(sender, true);
				} else if(ChildProperties.TryGetValue(e.PropertyName, out childPart)) {
					childPart.AssignPartValues(sender, true);
				}
			}
			public void AssignPartValues(object parentValue, bool raiseIfChanged = true) {
				//update the value for this part using the current parent value (keep in mind this part might just be the root, which is arbitrary anyway)
				object newValue;
				if(parentValue != null) {
					newValue = GetValue(parentValue);
				} else {
					newValue = null;
				}
				// Reference comparison, so a boxed value type read again always counts as changed
				// and raises the callback.
				if(OldValue == newValue)
					return;
				//swap handlers from the old value to the new value
				if(INotify) {
					// Unsubscribes from the old value before subscribing to the new one, so a
					// value never holds this handler twice.
					var propChanged = OldValue as INotifyPropertyChanged;
					if(propChanged != null) {
						propChanged.PropertyChanged -= ChangeNotifier;
					}
					propChanged = newValue as INotifyPropertyChanged;
					if(propChanged != null) {
						propChanged.PropertyChanged += ChangeNotifier;
					}
				}
				OldValue = newValue;
				//do callback
				if(raiseIfChanged)
					if(propChangedCallback != null) {
						propChangedCallback(OldValue);
					}
				//do children
				foreach(Part childProperty in ChildProperties.Values) {
					// Children are re-evaluated against the new value. Under a null parent they
					// become null and drop their subscriptions.
					childProperty.AssignPartValues(OldValue, raiseIfChanged);
				}
			}
			public object OldValue;
			public Action<object> propChangedCallback;
			/// <summary>
			/// Detaches the handlers but keeps OldValue.
			/// </summary>
			public void Cleanup() {
				var propChanged = OldValue as INotifyPropertyChanged;
				if(INotify && propChanged != null)
					propChanged.PropertyChanged -= ChangeNotifier;
				foreach(var childProperty in ChildProperties.Values) {
					childProperty.Cleanup();
				}
			}
		}

		public void Cleanup() {
			root.Cleanup();
		}
	}
}
