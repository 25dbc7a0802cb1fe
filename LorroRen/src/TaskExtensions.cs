/*
 * Lets a caller stop waiting on a task when a token fires: WithCancellation races the task against
 * a completion source set by the token and throws OperationCanceledException if the token wins,
 * while the task itself keeps running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorroRen
{
    public static class TaskExtensions
    {
        public static async Task<TResult> WithCancellation<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task))
                {
                    throw new OperationCanceledException(cancellationToken);
                }
            }

            // Awaiting again yields the result or rethrows the task's own exception.
            return await task;
        }
    }
}
