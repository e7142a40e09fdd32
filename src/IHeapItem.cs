/*
 * Heap entries: each is comparable and records its own index within the heap.
 */
using System;

public interface IHeapItem<T> : IComparable<T> {
    int heapIndex {
        get; set;
    }
}
