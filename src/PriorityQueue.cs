/*
 * Keeps a max-heap in a list: item i has its children at 2i+1 and 2i+2, and no child compares
 * greater than its parent. Push sifts a new item up. Pop moves the last item to the root and sifts
 * it down. Top and Pop index the list directly, so they need a non-empty queue.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A binary heap whose Top is the greatest item by CompareTo.
/// </summary>
public class PriorityQueue<T> where T : IComparable<T>
{
    List<T> heap = new List<T>();

    public void Push(T item)
    {
        heap.Add(item);
        int i = heap.Count - 1;
        while (i > 0)
        {
            int parent = (i - 1) / 2;
            // Stops when the parent is at least as great. For example, 5 pushed under a parent of
            // 7 stays where it is, while 9 swaps upward.
            if (heap[parent].CompareTo(heap[i]) >= 0)
            {
                break;
            }
            Swap(i, parent);
            i = parent;
        }
    }

    public T Top()
    {
        return heap[0];
    }

    public void Pop()
    {
        int last = heap.Count - 1;
        // Moving the last item to the root keeps the tree complete. With one item, last is 0, so
        // the root itself is removed.
        heap[0] = heap[last];
        heap.RemoveAt(last);
        int i = 0;
        while (true)
        {
            int largest = i;
            int left = 2 * i + 1;
            int right = left + 1;
            if (left < heap.Count && heap[left].CompareTo(heap[largest]) > 0)
            {
                largest = left;
            }
            if (right < heap.Count && heap[right].CompareTo(heap[largest]) > 0)
            {
                largest = right;
            }
            if (largest == i)
            {
                break;
            }
            Swap(i, largest);
            i = largest;
        }
    }

    public bool Empty()
    {
        return heap.Count == 0;
    }

    void Swap(int a, int b)
    {
        T t = heap[a];
        heap[a] = heap[b];
        heap[b] = t;
    }
}
