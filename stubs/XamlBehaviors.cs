// Stand-in for Microsoft.Xaml.Behaviors (the package is not served here): behaviours that attach
// to their element through the Interaction.Behaviors collection, under the package's XAML
// namespace URI.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors {
	/// <summary>Adds behaviour to the element it is attached to.</summary>
	public abstract class Behavior : Animatable {
		protected DependencyObject? AssociatedObject { get; private set; }

		public void Attach(DependencyObject dependencyObject) {
			AssociatedObject = dependencyObject;
			OnAttached();
		}

		public void Detach() {
			OnDetaching();
			AssociatedObject = null;
		}

		protected virtual void OnAttached() {
		}

		protected virtual void OnDetaching() {
		}

		protected override Freezable CreateInstanceCore() {
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	/// <summary>A behaviour for elements of type <typeparamref name="T"/>.</summary>
	public abstract class Behavior<T> : Behavior where T : DependencyObject {
		protected new T AssociatedObject => (T)base.AssociatedObject!;
	}

	/// <summary>The behaviours of one element; each added behaviour is attached to it.</summary>
	public sealed class BehaviorCollection : FreezableCollection<Behavior> {
		private DependencyObject? _associatedObject;

		public BehaviorCollection() {
			((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
		}

		internal void Attach(DependencyObject dependencyObject) {
			_associatedObject = dependencyObject;
			foreach (var behavior in this) {
				behavior.Attach(dependencyObject);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (_associatedObject is null) {
				return;
			}

			foreach (Behavior behavior in e.OldItems ?? Array.Empty<Behavior>()) {
				behavior.Detach();
			}

			foreach (Behavior behavior in e.NewItems ?? Array.Empty<Behavior>()) {
				behavior.Attach(_associatedObject);
			}
		}

		protected override Freezable CreateInstanceCore() {
			return new BehaviorCollection();
		}
	}

	/// <summary>Holds the attached behaviour collection of an element.</summary>
	public static class Interaction {
		// Registered under another name so that XAML goes through GetBehaviors, which creates and
		// attaches the collection.
		private static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

		public static BehaviorCollection GetBehaviors(DependencyObject obj) {
			var behaviors = (BehaviorCollection?)obj.GetValue(BehaviorsProperty);
			if (behaviors is null) {
				behaviors = new BehaviorCollection();
				obj.SetValue(BehaviorsProperty, behaviors);
				behaviors.Attach(obj);
			}

			return behaviors;
		}
	}
}
