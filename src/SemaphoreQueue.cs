using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A semaphore whose waiters enter in the order they came: Run waits for a free slot, runs the
/// work and frees the slot again.
/// </summary>
public class SemaphoreQueue
{
    private readonly SemaphoreSlim _semaphore;
    private readonly ConcurrentQueue<TaskCompletionSource<bool>> _waiters = new ConcurrentQueue<TaskCompletionSource<bool>>();

    public SemaphoreQueue(int initialCount, int maxCount)
    {
        _semaphore = new SemaphoreSlim(initialCount, maxCount);
    }

    public async Task Run(Func<Task> work)
    {
        await WaitAsync();
        try
        {
            await work();
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private Task WaitAsync()
    {
        // With a free slot and nobody waiting, the work starts at once, on the caller's thread.
        if (_waiters.IsEmpty && _semaphore.Wait(0))
            return Task.CompletedTask;
        TaskCompletionSource<bool> waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        _waiters.Enqueue(waiter);
        _semaphore.WaitAsync().ContinueWith(_ =>
        {
            TaskCompletionSource<bool> first;
            if (_waiters.TryDequeue(out first))
                first.SetResult(true);
        });
        return waiter.Task;
    }
}
