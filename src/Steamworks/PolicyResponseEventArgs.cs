/*
 * Event data carrying a single readonly bSecure flag set at construction.
 */
using System;

namespace Steamworks
{
    public class PolicyResponseEventArgs : EventArgs
    {
        public readonly bool bSecure;

        public PolicyResponseEventArgs(bool bSecure)
        {
            this.bSecure = bSecure;
        }
    }
}
