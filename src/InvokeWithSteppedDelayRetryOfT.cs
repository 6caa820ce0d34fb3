/*
 * Calls a sync or async delegate until the given predicate accepts its result, awaiting a delay
 * from the inherited stepped provider before the first call and after each rejected result.
 */
using System;
using System.Threading.Tasks;
using Renlato.Extensions;

/// <summary>
/// Retry action until evaluation condition is true. Each time condition fails delay is added.
/// </summary>

public class InvokeWithSteppedDelayRetry<T> : SteppedDelayProvider
{
    private Func<T, bool> evaluatorFunction;

    public InvokeWithSteppedDelayRetry(Func<T, bool> evaluatorFunction)
    {
        this.evaluatorFunction = evaluatorFunction;
    }

    public async Task DoForTaskAsync(Func<Task<T>> function)
    {
        // The wait comes before the first call too, so an accepted first result still costs one
        // delay.
        await Task.Delay(GetRetryDelay());
        while (!this.evaluatorFunction(await function()))
        {
            await Task.Delay(GetRetryDelay());
        }
    }

    public async Task DoAsync(Func<T> function)
    {
        await Task.Delay(GetRetryDelay());
        while (!this.evaluatorFunction(function()))
        {
            await Task.Delay(GetRetryDelay());
        }
    }
}
