/*
 * Repeats a check until it returns true, awaiting the inherited GetRetryDelay before every
 * attempt, the first included, with no attempt limit or cancellation.
 */
using System;
using System.Threading.Tasks;

public class InvokeWithSteppedDelayRetry : SteppedDelayProvider {
    public async Task DoForTaskAsync(Func<Task<bool>> function) {
        while (true) {
            await Task.Delay(GetRetryDelay());
            if(await function()) break;
        }
    }

    public async Task DoAsync(Func<bool> function) {
        while (true) {
            await Task.Delay(GetRetryDelay());
            if(function()) break;
        }
    }

}
