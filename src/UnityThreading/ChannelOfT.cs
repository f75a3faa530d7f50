// A thread safe queue of items: Send adds one, Receive waits for one.
namespace UnityThreading
{
    using System.Collections.Generic;
    using System.Threading;

    public class Channel<T>
    {
        private readonly Queue<T> items = new Queue<T>();

        public void Send(T item)
        {
            lock (items)
            {
                items.Enqueue(item);
                Monitor.Pulse(items);
            }
        }

        public T Receive()
        {
            lock (items)
            {
                while (items.Count == 0)
                {
                    Monitor.Wait(items);
                }
                return items.Dequeue();
            }
        }
    }
}
