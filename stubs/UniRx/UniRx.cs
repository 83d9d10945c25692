// Stand-in for UniRx (reactive extensions for Unity), written for this project from its callers:
// the operators the game chains (Select, Scan, TakeWhile, Where, First, Take), Subscribe, AddTo,
// ObserveEveryValueChanged and the Update trigger, all running on the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static Unit Default { get { return default(Unit); } }
		public bool Equals(Unit other) { return true; }
	}

	public static class Disposable
	{
		public static IDisposable Create(Action dispose) { return new ActionDisposable(dispose); }

		sealed class ActionDisposable : IDisposable
		{
			Action dispose;
			public ActionDisposable(Action dispose) { this.dispose = dispose; }
			public void Dispose() { var d = dispose; dispose = null; d?.Invoke(); }
		}
	}

	public sealed class SingleAssignmentDisposable : IDisposable
	{
		IDisposable current;

		public bool IsDisposed { get; private set; }

		public IDisposable Disposable
		{
			get { return current; }
			set
			{
				if (current != null) throw new InvalidOperationException("Disposable is already set");
				current = value;
				if (IsDisposed) value?.Dispose();
			}
		}

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			current?.Dispose();
		}
	}

	sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	/// <summary>Passes on events until it is stopped (completed, failed or disposed).</summary>
	sealed class Sink<T> : IObserver<T>, IDisposable
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		public IDisposable Upstream;
		bool stopped;

		public Sink(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value) { if (!stopped) onNext(value); }

		public void OnError(Exception error)
		{
			if (stopped) return;
			Dispose();
			onError(error);
		}

		public void OnCompleted()
		{
			if (stopped) return;
			Dispose();
			onCompleted();
		}

		public void Dispose()
		{
			stopped = true;
			Upstream?.Dispose();
		}
	}

	public static class Observable
	{
		static IObservable<TR> Operator<T, TR>(IObservable<T> source, Func<IObserver<TR>, Action<T>> make)
		{
			return new AnonymousObservable<TR>(observer =>
			{
				var sink = new Sink<T>(make(observer), observer.OnError, observer.OnCompleted);
				sink.Upstream = source.Subscribe(sink);
				return sink;
			});
		}

		/// <summary>
		/// A throwing selector here sends the exception straight back to whatever raised the value,
		/// and Where does the same. UniRx instead catches it, disposes the subscription and passes
		/// it to OnError.
		/// </summary>
		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return Operator<T, TR>(source, o => v => o.OnNext(selector(v)));
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Operator<T, T>(source, o => v => { if (predicate(v)) o.OnNext(v); });
		}

		/// <summary>Without a seed the first value passes as it is; each later one is folded into the running value.</summary>
		public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator)
		{
			return Operator<T, T>(source, o =>
			{
				bool first = true;
				T acc = default(T);
				return v =>
				{
					acc = first ? v : accumulator(acc, v);
					first = false;
					o.OnNext(acc);
				};
			});
		}

		static IObservable<T> Stopping<T>(IObservable<T> source, Func<IObserver<T>, Func<T, bool>> make)
		{
			return new AnonymousObservable<T>(observer =>
			{
				Sink<T> sink = null;
				var keepGoing = make(observer);
				sink = new Sink<T>(v =>
				{
					if (!keepGoing(v)) sink.OnCompleted();
				}, observer.OnError, observer.OnCompleted);
				sink.Upstream = source.Subscribe(sink);
				return sink;
			});
		}

		/// <summary>Values pass while the predicate holds; the first that fails completes the stream.</summary>
		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Stopping<T>(source, o => v =>
			{
				if (!predicate(v)) return false;
				o.OnNext(v);
				return true;
			});
		}

		/// <summary>
		/// A count of 0 here waits for the first value, then completes without passing it on, and a
		/// negative count is not rejected. UniRx completes at once for 0 and throws
		/// ArgumentOutOfRangeException for a negative count.
		/// </summary>
		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return Stopping<T>(source, o =>
			{
				int left = count;
				return v =>
				{
					if (left <= 0) return false;
					left--;
					o.OnNext(v);
					return left > 0;
				};
			});
		}

		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			return Stopping<T>(source, o => v => { o.OnNext(v); return false; });
		}

		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			return new AnonymousObservable<T>(subscribe);
		}

		/// <summary>
		/// Publishes the selected value at once, then each frame in which it differs from the last;
		/// completes when the source is a destroyed engine object.
		/// </summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
			where TSource : class
		{
			return new AnonymousObservable<TProperty>(observer =>
			{
				var comparer = EqualityComparer<TProperty>.Default;
				TProperty last = propertySelector(source);
				bool disposed = false;
				var d = Disposable.Create(() => disposed = true);
				observer.OnNext(last);
				EngineHost.EveryUpdate(() =>
				{
					if (disposed) return false;
					if (source is UnityEngine.Object o && o == null)
					{
						observer.OnCompleted();
						return false;
					}
					TProperty current = propertySelector(source);
					if (!comparer.Equals(current, last))
					{
						last = current;
						observer.OnNext(current);
					}
					return !disposed;
				});
				return d;
			});
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new Sink<T>(onNext, Throw, () => { }));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
		{
			return source.Subscribe(new Sink<T>(onNext, Throw, onCompleted));
		}

		static void Throw(Exception ex) { throw ex; }
	}

	public static class DisposableExtensions
	{
		/// <summary>Disposes the subscription when the object is destroyed.</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			gameObject.DisposeOnDestroy(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			return AddTo(disposable, component == null ? null : component.gameObject);
		}
	}
}

namespace UniRx.Triggers
{
	/// <summary>Added to an object by UpdateAsObservable: publishes each of its Updates, completes when it is destroyed.</summary>
	public class ObservableUpdateTrigger : MonoBehaviour
	{
		readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();

		void Update()
		{
			foreach (var o in observers.ToArray()) o.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			foreach (var o in observers.ToArray()) o.OnCompleted();
			observers.Clear();
		}

		public IObservable<Unit> UpdateAsObservable()
		{
			return Observable.Create<Unit>(observer =>
			{
				observers.Add(observer);
				return Disposable.Create(() => observers.Remove(observer));
			});
		}
	}

	public static class ObservableTriggerExtensions
	{
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			return UpdateAsObservable(component.gameObject);
		}

		public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
		{
			var trigger = gameObject.GetComponent<ObservableUpdateTrigger>() ?? gameObject.AddComponent<ObservableUpdateTrigger>();
			return trigger.UpdateAsObservable();
		}
	}
}
