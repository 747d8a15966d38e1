// Stand-in for the DomainTemplates library, which is not to be had: a small working replacement
// with what the plug-in calls of it (domain events with deferred raising, value objects).
namespace DomainTemplates;

/// <summary>Base class of every domain event.</summary>
public abstract class DomainEvent {
}

/// <summary>
/// Dispatches domain events to the handlers registered for their type. Events whose creation is
/// deferred are kept until the host calls <see cref="RaiseDeferredEvents"/> once a project has
/// loaded.
/// </summary>
public static class DomainEvents {
	private static readonly object Sync = new();
	private static readonly List<Action<DomainEvent>> Handlers = new();
	private static readonly List<Func<DomainEvent>> DeferredFactories = new();

	public static void Raise(DomainEvent domainEvent) {
		Action<DomainEvent>[] handlers;
		lock (Sync) {
			handlers = Handlers.ToArray();
		}

		foreach (var handler in handlers) {
			handler(domainEvent);
		}
	}

	public static IDisposable RegisterHandler<T>(Action<T> handler) where T : DomainEvent {
		Action<DomainEvent> wrapper = domainEvent => {
			if (domainEvent is T typedEvent) {
				handler(typedEvent);
			}
		};
		lock (Sync) {
			Handlers.Add(wrapper);
		}

		return new Registration(() => {
			lock (Sync) {
				Handlers.Remove(wrapper);
			}
		});
	}

	public static void RaiseWithDeferredCreation(Func<DomainEvent> eventFactory) {
		lock (Sync) {
			DeferredFactories.Add(eventFactory);
		}
	}

	/// <summary>Creates and raises every kept deferred event once, in the order they were kept.</summary>
	public static void RaiseDeferredEvents() {
		Func<DomainEvent>[] factories;
		lock (Sync) {
			factories = DeferredFactories.ToArray();
			DeferredFactories.Clear();
		}

		foreach (var factory in factories) {
			Raise(factory());
		}
	}

	private sealed class Registration : IDisposable {
		private Action? _unregister;

		public Registration(Action unregister) {
			_unregister = unregister;
		}

		public void Dispose() {
			_unregister?.Invoke();
			_unregister = null;
		}
	}
}

/// <summary>An object compared by the values that <see cref="GetEqualityAttributes"/> yields.</summary>
public abstract class ValueObject<T> where T : ValueObject<T> {
	protected abstract IEnumerable<object?> GetEqualityAttributes();

	public override bool Equals(object? obj) {
		return obj is T other && GetEqualityAttributes().SequenceEqual(other.GetEqualityAttributes());
	}

	public override int GetHashCode() {
		return GetEqualityAttributes().Aggregate(17, (hash, attribute) => hash * 31 + (attribute?.GetHashCode() ?? 0));
	}

	public static bool operator ==(ValueObject<T>? left, ValueObject<T>? right) {
		return left is null ? right is null : left.Equals(right);
	}

	public static bool operator !=(ValueObject<T>? left, ValueObject<T>? right) {
		return !(left == right);
	}
}
