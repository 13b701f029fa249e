// Stand-in for Unity's object pool (UnityEngine.Pool): a real pool of released items.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> : IDisposable where T : class
    {
        private readonly Stack<T> inactive = new Stack<T>();
        private readonly Func<T> createFunc;
        private readonly Action<T> actionOnGet;
        private readonly Action<T> actionOnRelease;
        private readonly Action<T> actionOnDestroy;
        private readonly bool collectionCheck;
        private readonly int maxSize;

        /// <summary>
        /// Unity's ObjectPool throws on a null createFunc or on a maxSize of zero or less; this
        /// stub checks neither, and it never uses defaultCapacity.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            this.createFunc = createFunc;
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
            this.actionOnDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
        }

        public T Get()
        {
            var item = inactive.Count > 0 ? inactive.Pop() : createFunc();
            actionOnGet?.Invoke(item);
            return item;
        }

        public void Release(T element)
        {
            // With the collection check on, releasing an item already in the pool is an error.
            if (collectionCheck && inactive.Contains(element))
            {
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            }
            actionOnRelease?.Invoke(element);
            if (inactive.Count < maxSize) inactive.Push(element);
            else actionOnDestroy?.Invoke(element);
        }

        public void Dispose()
        {
            foreach (var item in inactive) actionOnDestroy?.Invoke(item);
            inactive.Clear();
        }
    }
}
