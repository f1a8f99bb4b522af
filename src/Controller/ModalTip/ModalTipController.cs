/*
 * Queues modal tips by priority and shows them one at a time. Add inserts requests in priority
 * order, Block and Unblock mark priorities that may not be shown, and the per-frame Update calls
 * show, which opens the first unblocked request when no tip is open. Each tip gets onTipClosed as
 * its close callback; that clears the current tip and runs showNext, which locks input, shows the
 * next tip at once and unlocks a frame later.
 */
namespace Galletor.Hunter.Controller.ModalTip
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Galletor.Hunter.Framework;

    public class ModalTipController : IUpdatable
    {
        private readonly List<Priority> mBlockedPriorities = new List<Priority>();
        private IModalTipRequest mCurrentTip;
        private readonly List<IModalTipRequest> mPendingRequests = new List<IModalTipRequest>();
        /// <summary>
        /// Built on first use of the class; the private constructor registers it with M6Main for
        /// per-frame updates, so this is the only instance.
        /// </summary>
        private static readonly ModalTipController mInstance = new ModalTipController();

        private ModalTipController()
        {
            M6Main.Instance.RegisterUpdatable(this);
        }

        public void Add(IModalTipRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if (this.mPendingRequests.Contains(request))
            {
                Debug.LogWarning("The modal tip is already in the queue!");
            }
            else
            {
                // Inserts before the first request of lower priority, so higher priorities come
                // first and equal ones keep arrival order; e.g. priorities 3,2,2,1 plus a new 2
                // gives index 3, yielding 3,2,2,2,1.
                int index = this.mPendingRequests.FindIndex(delegate (IModalTipRequest tipInQueue) {
                    return tipInQueue.Priority < request.Priority;
                });
                if (index < 0)
                {
                    this.mPendingRequests.Add(request);
                }
                else
                {
                    this.mPendingRequests.Insert(index, request);
                }
            }
        }

        public void Block(params Priority[] priorities)
        {
            foreach (Priority priority in priorities)
            {
                if (!this.mBlockedPriorities.Contains(priority))
                {
                    this.mBlockedPriorities.Add(priority);
                }
            }
        }

        public void Clear()
        {
            // Drops the open tip and all pending ones but keeps blocked priorities; if the dropped
            // tip closes later, its callback still runs showNext.
            this.mCurrentTip = null;
            this.mPendingRequests.Clear();
        }

        public bool IsBlocking(Priority priority)
        {
            return this.mBlockedPriorities.Contains(priority);
        }

        private void onTipClosed()
        {
            this.mCurrentTip = null;
            M6Main.Instance.StartCoroutine(this.showNext());
        }

        private void show()
        {
            if (this.mPendingRequests.Count != 0)
            {
                if (this.mCurrentTip == null)
                {
                    // Blocked requests stay queued and are skipped, so a lower-priority unblocked
                    // request can be shown ahead of them.
                    IEnumerable<IModalTipRequest> source = from request in this.mPendingRequests
                                                           where !this.mBlockedPriorities.Contains(request.Priority)
                                                           select request;
                    IModalTipRequest request2 = source.FirstOrDefault<IModalTipRequest>();
                    if (request2 != null)
                    {
                        this.mPendingRequests.Remove(request2);
                        this.mCurrentTip = request2;
                        this.mCurrentTip.Show(new Action(this.onTipClosed));
                    }
                }
            }
        }

        private IEnumerator showNext()
        {
            M6Main.Instance.LockInput();
            this.show();
            yield return null;
            M6Main.Instance.UnlockInput();
        }

        public void Unblock(params Priority[] priorities)
        {
            foreach (Priority priority in priorities)
            {
                this.mBlockedPriorities.Remove(priority);
            }
        }

        public void Update()
        {
            this.show();
        }

        public static ModalTipController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}
