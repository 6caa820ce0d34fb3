using System;
using System.Threading.Tasks;

/// <summary>
/// Waits for a task for at most a given time.
/// </summary>
public static class AwaitTimeout
{
    /// <summary>
    /// The task's result, or the type's default when the time ran out first.
    /// </summary>
    public static async Task<T> WithTimeout<T>(Task<T> task, TimeSpan timeout)
    {
        if (await Task.WhenAny(task, Task.Delay(timeout)) == task)
            return await task;
        return default(T);
    }
}
