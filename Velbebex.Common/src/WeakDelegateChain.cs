using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Provides a weak reference based <see cref="MulticastDelegate"/>.
/// </summary>
public class WeakDelegateChain
{
	/// <summary>
	/// A singly linked list through invocationList, with this instance as head. Each node keeps its
	/// target weakly plus the method, not the delegate itself.
	/// </summary>
	private WeakReference realDelegate;
	private MethodInfo realMethodInfo; // method info of the real delegate
	private Type realDelegateType; // type of the real delegate
	private WeakDelegateChain invocationList; // the next delegate in the chain
	private object[] arguments = null; // when invocing via reflection, need to hold the parameters

	/// <summary>
	/// Instance the real multicast delegate.
	/// </summary>
	/// <param name="realDelegate">The real multicast delegate to be mapped by this instance.</param>
	public WeakDelegateChain(Delegate realDelegate)
	{
		this.realDelegate = new WeakReference(realDelegate.Target);
		this.realDelegateType = realDelegate.GetType();
		this.realMethodInfo = realDelegate.Method;
		this.invocationList = null;
	}

	public void InvokeAll(object[] args)
	{
		// Held in a field so the anonymous method can pass the arguments on. It is cleared
		// afterwards so they are not kept alive.
		arguments = args;
		InvokeWith(delegate(Delegate invocant)
			{
				invocant.DynamicInvoke(arguments);
			});
		arguments = null;
	}

	/// <summary>
	/// Dynamically invoke the embedded delegates.
	/// </summary>
	/// <param name="invoker">The method into which the embedded delegate is be passed for actual invokation. E.g. call using <code>d.DynamicInvoke(args);</code></param>
       public void InvokeWith(DelegateInvoker invoker)
	{
		// Collected nodes are unlinked first. The head is never unlinked, so the target check
		// below still skips a collected head.
		CleanupRefTable();

		for (WeakDelegateChain invocant = this; invocant != null; invocant = invocant.invocationList)
		{
			object target = invocant.realDelegate.Target;
			if (target != null)
			{
				// A fresh delegate is built on each call from the live target and the method name.
				invoker(Delegate.CreateDelegate(realDelegateType, target, invocant.realMethodInfo.Name));
			}
		}
	}

	/// <summary>
	/// Returns the invocation list of delegates held by this instance that
	/// are not garbage collected.
	/// </summary>
	/// <returns>A non Garbage collected list of delegates.</returns>
	/// <exception cref="ArgumentException">Thrown if any member of invokeList is neither null nor a delegate.</exception>
	public Delegate[] GetInvocationList()
	{
		CleanupRefTable();

		List<Delegate> invokeList = new List<Delegate>();

		for (WeakDelegateChain invocant = this; invocant != null; invocant = invocant.invocationList)
		{
			object target = invocant.realDelegate.Target;
			if (target != null)
			{
				// New delegate instances are returned each call. Delegate equality still compares
				// target and method.
				invokeList.Add(Delegate.CreateDelegate(realDelegateType, target, invocant.realMethodInfo.Name));
			}
		}
		return invokeList.ToArray();
	}

	private void CleanupRefTable()
	{
		WeakDelegateChain prevInvocant = null;
		for (WeakDelegateChain invocant = this; invocant != null; invocant = invocant.invocationList)
		{
			object target = invocant.realDelegate.Target;
			if (target == null && prevInvocant != null)
			{
				// Splices out a node whose target was collected.
				prevInvocant.invocationList = invocant.invocationList;
			}
			prevInvocant = invocant;
		}	
	}

	/// <summary>
	/// Chains this delegate to the <paramref name="multicastDelegate"/>. 
	/// </summary>
	/// <param name="multicastDelegate">A <see cref="WeakReference"/> based delegate to chain to.</param>
	/// <returns>The chained <see cref="WeakDelegateChain"/></returns>
	public static WeakDelegateChain Combine(WeakDelegateChain multicastDelegate, Delegate delegateToBeCombined)
	{
		if (delegateToBeCombined == null)
		{
			return null;
		}
		if (multicastDelegate != null)
		{
			// The existing head is kept and returned, and the new delegate is inserted behind it.
			return multicastDelegate.Combine(delegateToBeCombined);
		}
		return new WeakDelegateChain(delegateToBeCombined);
	}

	public static WeakDelegateChain AddUnique(WeakDelegateChain multicastDelegate, Delegate delegateToBeCombined)
	{
		if (delegateToBeCombined == null)
		{
			return null;
		}
		if (multicastDelegate != null)
		{
			return multicastDelegate.AddUnique(delegateToBeCombined);
		}
		return new WeakDelegateChain(delegateToBeCombined);
	}

	private WeakDelegateChain Combine(Delegate delegateToCombine)
	{
		//	Create a new WeakDelegateChain and insert it directly behind this instance:
		WeakDelegateChain newWeakDelegate = new WeakDelegateChain(delegateToCombine);
		// The new node goes right behind the head. Invocation order is the head first, then newest
		// to oldest: adding A, B, C calls A, C, B.
		newWeakDelegate.invocationList = invocationList;
		invocationList = newWeakDelegate;
		return this;
	}

	private WeakDelegateChain AddUnique(Delegate delegateToCombine)
	{
		bool contains = false;
		if (realDelegate != null)
		{
			for (WeakDelegateChain invocant = this; !contains && invocant != null; invocant = invocant.invocationList)
			{
				object target = invocant.realDelegate.Target;
				// A match needs the same target object by reference and the same MethodInfo. A
				// collected entry never matches.
				if (target != null && target == delegateToCombine.Target && invocant.realMethodInfo == delegateToCombine.Method)
				{
					contains = true;
				}
			}
		}
		if (!contains)
		{
			return Combine(delegateToCombine);
		}
		return this;
	}

	/// <summary>
	/// Removes a delegate from the invocation list.
	/// </summary>
	/// <param name="multicastDelegate">A <see cref="WeakDelegateChain"/> whose invocation list is to be searched for <paramref name="delegateToRemove"/>.</param>
	/// <param name="delegateToRemove">A <see cref="Delegate"/> to search for in the invocation list of <paramref name="multicastDelegate"/>.</param>
	/// <returns>Returns the (potentially modified) multicast delegate. If the delegate to be removed was equal to <paramref name="multicastDelegate"/>, the return value will be the rest of its invocation list.</returns>
	public static WeakDelegateChain Remove(WeakDelegateChain multicastDelegate, Delegate delegateToRemove)
	{
		if (multicastDelegate == null || delegateToRemove == null)
		{
			return null;
		}
		return multicastDelegate.Remove(delegateToRemove);
	}

	private WeakDelegateChain Remove(Delegate delegateToRemove)
	{
		// special case: if this instance has the delegate to be removed, we'll just
		// return the rest of the invocation list
		object target = realDelegate.Target;
		if (target != null && target == delegateToRemove.Target && realMethodInfo == delegateToRemove.Method)
		{
			// The caller must store the returned chain. When the head matches, the head is dropped
			// and the rest is returned, which is null for a one-element chain.
			return this.invocationList;
		}

		// general case: iterate thru our invocation list and remove the element with delegateToRemove
		WeakDelegateChain traceDelegate= this.invocationList;
		WeakDelegateChain prevDelegate = this;
		while (traceDelegate != null)
		{
			target = traceDelegate.realDelegate.Target;
			if (target != null && target == delegateToRemove.Target && traceDelegate.realMethodInfo == delegateToRemove.Method)
			{
				// found it, now unlink this delegate
				prevDelegate.invocationList = traceDelegate.invocationList;
				// Only the first match is removed. The removed node's link is cleared so it no
				// longer points into the chain.
				traceDelegate.invocationList = null;
				break;
			}
			prevDelegate = traceDelegate;
			traceDelegate = traceDelegate.invocationList;
		}
		return this;
	}
}
