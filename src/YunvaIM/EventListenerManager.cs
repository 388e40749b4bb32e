/*
 * Keeps one multicast delegate per ProtocolEnum value in a static table, so handlers can subscribe
 * and callers can fire them with one object argument. AddListener and RemoveListener lock the
 * table while they change a chain, and a key is dropped once its last handler is gone. Invoke
 * looks the key up and runs the whole chain, logging any exception instead of passing it on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;




namespace YunvaIM
{
    public static class EventListenerManager
    {
        // Using dictionary for storing the events.
        private static Dictionary<ProtocolEnum, System.Delegate> mProtocolEventTable = new Dictionary<ProtocolEnum, System.Delegate>();

        public static void AddListener(ProtocolEnum protocolEnum, Callback<System.Object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (!mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    mProtocolEventTable.Add(protocolEnum, null);
                }
                // Adding the same handler twice makes it run twice per Invoke.
                mProtocolEventTable[protocolEnum] = (Callback<System.Object>)Delegate.Combine((Callback<System.Object>)mProtocolEventTable[protocolEnum], kHandler);

            }
        }

        public static void RemoveListener(ProtocolEnum protocolEnum, Callback<System.Object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    // Delegate.Remove takes out the last matching occurrence; removing a handler
                    // that isn't there leaves the chain unchanged.
                    mProtocolEventTable[protocolEnum] = (Callback<System.Object>)Delegate.Remove((Callback<System.Object>)mProtocolEventTable[protocolEnum], kHandler);

                    if (mProtocolEventTable[protocolEnum] == null)
                    {
                        mProtocolEventTable.Remove(protocolEnum);
                    }
                }
            }

        }

        public static void Invoke(ProtocolEnum protocolEnum, System.Object arg1)
        {

            try
            {
                Delegate traget;
                if (mProtocolEventTable.TryGetValue(protocolEnum, out traget))
                {
                    Callback<System.Object> kHandler = (Callback<System.Object>)traget;

                    if (kHandler != null)
                    {
                        // If one handler throws, the rest of the chain doesn't run for this call.
                        kHandler(arg1);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
        }
        public static void UnInit()
        {
            mProtocolEventTable.Clear();
        }
    }
}
