/*
 * Wraps one COM sound-control object bound to one audio endpoint and exposes its parameters
 * through MalcolmControlID values. Construction creates the object, binds the endpoint, lists the
 * device's contexts and the current context's features, and each feature's parameter details load
 * lazily into a Hashtable cache. Every get or set first maps its ID to a _stParam through
 * NewParamID, which stamps the shared CurrentContext. Simple values go through GetParamValue or
 * SetParamValue, while structured ones are marshaled through an unmanaged buffer and the Ex calls.
 * Device events reach evtSoundCoreCallbackHandler through EventMonitor, and without COM in
 * internal-test mode several getters report success with defaults.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using CTSoundCore;

namespace Meltazo
{
    /// <summary>
    /// One instance serves one endpoint. The three success flags are set only during
    /// InitializeSoundCore and nothing in the class resets them, so they describe the first
    /// initialization attempt and not the COM state after Uninitialize.
    /// </summary>
    public class SoundCoreObject
    {
        /// <summary>
        /// Length, in UTF-16 units, of the endpoint-ID buffer handed to BindHardware.
        /// InitializeSoundCore copies the endpoint string into an array of this many ushort
        /// elements, so an ID of up to 259 characters leaves at least one trailing zero after it.
        /// </summary>
        private const int MAX_PATH = 260;

        /// <summary>
        /// Native free for memory the COM side allocates with the task allocator.
        /// GetProfileEffectList calls it on the effects array pointer returned inside
        /// stProfileEffectsDetail, after every element has been copied out.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern void CoTaskMemFree([In] IntPtr ptr);

        /// <summary>
        /// The created instance held as a plain object. It is cast to ISoundCore for control calls
        /// and to IEventNotify for event registration, and it is what ReleaseComObject releases.
        /// </summary>
        private object scMgr;
        /// <summary>
        /// Control interface over scMgr. It stays null when COM creation fails, which is why every
        /// method that calls it either checks bIsInitialized first or catches the resulting
        /// exception.
        /// </summary>
        private CTSoundCore.ISoundCore scCtrl = null;
        /// <summary>
        /// Callback sink registered with the COM side; it forwards each event to
        /// HandleEventCallback through evtCallbackHandler.
        /// </summary>
        private EventMonitor scEventMonitor;
        /// <summary>
        /// Event interface over scMgr. It is left null when registration fails, so that
        /// ReleaseComObject skips UnregisterEventCallback.
        /// </summary>
        private CTSoundCore.IEventNotify scIEventNotify;

        /// <summary>
        /// Context stamped into every _stParam that NewParamID and SetMiscellaneousMultipleCommand
        /// build. It starts invalid and becomes STEREO in internal-test mode. Otherwise GetContext
        /// updates it in InitializeSoundCore and RefreshContext, and LoadFeatureSet updates it as
        /// well.
        /// </summary>
        private CTSoundCore._etContext CurrentContext = CTSoundCore._etContext.ETCONTEXT_INVALID;
        /// <summary>
        /// Context IDs reported by EnumContexts, in index order; SetContext refuses any context
        /// that is not in this list.
        /// </summary>
        private List<CTSoundCore._etContext> mModeIDList = new List<CTSoundCore._etContext>();
        /// <summary>
        /// Feature cache keyed by _etFeature. A key present with a null value means the feature
        /// exists in the current context but its parameters are not yet enumerated. A Hashtable
        /// value maps union parameter IDs from GetUnionParamID to boxed _stParamInfo.
        /// LoadFeatureSet clears it on every context load.
        /// </summary>
        private Hashtable mFeatureInfoList = new Hashtable();
        /// <summary>
        /// Delegate to HandleEventCallback. It is created once in the constructor and attached to
        /// the EventMonitor's event during initialization.
        /// </summary>
        private EventCallbackHandler evtCallbackHandler;
        /// <summary>
        /// Public consumer hook; HandleEventCallback invokes it with this object's endpoint ID and
        /// the raw event data.
        /// </summary>
        public SoundCoreCallbackHandler evtSoundCoreCallbackHandler;

        /// <summary>
        /// True when COM creation was skipped or failed while MalcolmUtil.IsInternalTest() reported
        /// test mode. LoadFeatureSet and ValidateFeature read it to return success without a
        /// device.
        /// </summary>
        private bool bInternalTest = false;
        /// <summary>
        /// Set only after hardware binding, context enumeration and GetContext have all succeeded.
        /// Nearly every public call returns early while it is false.
        /// </summary>
        private bool bIsInitialized = false;
        private bool bGetContextSuccess = false;
        private bool bBindHardwareSuccess = false;
        /// <summary>
        /// Starts true. When false, HandleEventCallback drops every device event instead of
        /// forwarding it.
        /// </summary>
        private bool bDeviceControlPermitted = true;

        /// <summary>
        /// Endpoint string from the constructor. It is both the hardware binding key and the first
        /// argument passed to evtSoundCoreCallbackHandler.
        /// </summary>
        private string EndpointID;

        /// <summary>
        /// Expected Bluetooth vendor and product IDs; they are consulted only when bCheckBTDeviceID
        /// is true.
        /// </summary>
        private uint dwSupportedBTDeviceVID = 0;
        private uint dwSupportedBTDevicePID = 0;
        /// <summary>
        /// When true, LoadFeatureSet enumerates features only if the connected Bluetooth device
        /// reports the expected VID and PID.
        /// </summary>
        private bool bCheckBTDeviceID = false;

        /// <summary>
        /// Cache for GetMultiplexOutputsList and HasMultiplexOutputs. It stays null until
        /// InitializeMultiplexOutputsList first runs, and after that it is reused and refilled in
        /// place.
        /// </summary>
        private List<CTSoundCore._stEnumMultiplexOutputsItemsData> EnumMultiOutputsList = null;

        /// <summary>
        /// Stores the Bluetooth filter and the endpoint, then creates the COM object only when both
        /// strings are non-empty. A null argument is not equal to the empty string, so it takes the
        /// COM path and not the test branch. Failures inside CreateComObject either leave the
        /// object in internal-test mode or throw out of this constructor.
        /// </summary>
        public SoundCoreObject(string ACLSID, string AEndpointID, bool ACheckBTDevice = false, uint ASupportedBTDeviceVID = 0, uint ASupportedBTDevicePID = 0)
        {
            bCheckBTDeviceID = ACheckBTDevice;
            dwSupportedBTDeviceVID = ASupportedBTDeviceVID;
            dwSupportedBTDevicePID = ASupportedBTDevicePID;
            // Built before CreateComObject runs, because InitializeSoundCore attaches this
            // delegate to the event monitor during construction.
            evtCallbackHandler = new EventCallbackHandler(HandleEventCallback);

            EndpointID = AEndpointID;

            // If either string is empty there is no device to bind. The else branch never creates
            // a COM object, so bIsInitialized stays false.
            if ((AEndpointID != "") && (ACLSID != ""))
            {
                CreateComObject(ACLSID);
            }
            else
            {
                // Test mode without a device fixes the context to STEREO, so code reading
                // CurrentContextID sees a defined value instead of the invalid one.
                if (MalcolmUtil.IsInternalTest())
                {
                    bInternalTest = true;
                    CurrentContext = CTSoundCore._etContext.ETCONTEXT_STEREO;
                }
                else
                    Util.PrintDebug("Empty Endpoint ID or ClSID");
            }
        }

        /// <summary>
        /// Returns true only when the filter is enabled and the device info query reports exactly
        /// the configured VID and PID. With the filter off the answer is always false. Example:
        /// with 0x1234 and 0x5678 configured, a device reporting 0x1234/0x5678 gives true and one
        /// reporting 0x1234/0x0001 gives false.
        /// </summary>
        public bool CheckBluetoothConnectedToCorrectDevice()
        {
            bool bResult = false;
            if (bCheckBTDeviceID)
            {
                stBluetoothDeviceInfo BluetoothDeviceInfo = new stBluetoothDeviceInfo();

                if (GetBluetoothDeviceInfo(ref BluetoothDeviceInfo))
                {
                    if ((BluetoothDeviceInfo.VendorID == dwSupportedBTDeviceVID) &&
                        (BluetoothDeviceInfo.ProductID == dwSupportedBTDevicePID))
                    {
                        bResult = true;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Read-only view of the endpoint string given to the constructor.
        /// </summary>
        public string GetEndpointID
        {
            get
            {
                return EndpointID;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return bIsInitialized;
            }
        }

        /// <summary>
        /// True once GetContext has succeeded in InitializeSoundCore; nothing resets it.
        /// </summary>
        public bool GetContextSuccess
        {
            get
            {
                return bGetContextSuccess;
            }
        }

        /// <summary>
        /// True once BindHardware returned without throwing, even if later steps of initialization
        /// failed.
        /// </summary>
        public bool BindHardwareSuccess
        {
            get
            {
                return bBindHardwareSuccess;
            }
        }

        /// <summary>
        /// Gates event forwarding in HandleEventCallback only; parameter gets and sets do not
        /// consult it.
        /// </summary>
        public bool DeviceControlPermitted
        {
            get
            {
                return bDeviceControlPermitted;
            }
            set
            {
                bDeviceControlPermitted = value;
            }
        }

        /// <summary>
        /// The context that new parameter IDs are stamped with.
        /// </summary>
        public CTSoundCore._etContext CurrentContextID
        {
            get
            {
                return CurrentContext;
            }
        }

        /// <summary>
        /// Unregisters events and releases the COM object. scCtrl, the caches and bIsInitialized
        /// are left as they are.
        /// </summary>
        public void Uninitialize()
        {
            ReleaseComObject();
        }

        /// <summary>
        /// Membership test against the enumerated context list. The list is empty unless
        /// initialization reached EnumContexts.
        /// </summary>
        bool HasContext(CTSoundCore._etContext AContext)
        {
            return mModeIDList.Contains(AContext);
        }

        /// <summary>
        /// Returns the live list itself, not a copy, so a caller that modifies it changes which
        /// contexts SetContext accepts.
        /// </summary>
        public List<CTSoundCore._etContext> GetContextList()
        {
            return mModeIDList;
        }

        /// <summary>
        /// Asks the device to switch to AContext with the given restore state, but only when
        /// initialized and only for a context that was enumerated. CurrentContext and the feature
        /// cache are not touched here; RefreshContext reads the context back and reloads the
        /// features.
        /// </summary>
        public bool SetContext(CTSoundCore._etContext AContext, CTSoundCore._etRestoreState ARestoreState)
        {
            bool bResult = false;
            // bIsInitialized guarantees that scCtrl is set. HasContext limits the call to contexts
            // the device itself listed, so an unknown context returns false without a device round
            // trip.
            if (bIsInitialized && HasContext(AContext))
            {
                try
                {
                    scCtrl.SetContext(AContext, ARestoreState);
                    bResult = true;
                }
                catch (Exception e)
                {
                    // Only the exception type is logged, so the COM error code does not appear in
                    // the output.
                    Util.PrintDebug("Fail to set context: " + e.GetType());
                }
            }
            return bResult;
        }

        /// <summary>
        /// True when the feature was listed for the current context, whether or not its parameters
        /// have been loaded.
        /// </summary>
        public bool HasFeatureID(CTSoundCore._etFeature AFeatureID)
        {
            return mFeatureInfoList.ContainsKey(AFeatureID);
        }

        /// <summary>
        /// Resets a listed feature's entry to null rather than removing it. The feature stays
        /// known, and the next LoadFeatureInfo call enumerates its parameters again. Unknown
        /// features are left alone.
        /// </summary>
        public void RemoveFeatureInfo(CTSoundCore._etFeature AFeatureID)
        {
            if (mFeatureInfoList.ContainsKey(AFeatureID))
            {
                // Assigning null keeps ContainsKey true, so HasFeatureID still reports the feature
                // after this call.
                mFeatureInfoList[AFeatureID] = null;
            }
        }

        /// <summary>
        /// Parses the CLSID string, resolves a type, creates the instance and runs
        /// InitializeSoundCore. Only errors from parsing, type lookup, creation or the ISoundCore
        /// cast reach the catch here, because InitializeSoundCore catches its own failures.
        /// </summary>
        void CreateComObject(string AGUID)
        {
            Util.PrintDebug("Create COM GUID: " + AGUID);
            
            try
            {
                GuidConverter gc = new GuidConverter();
                // GuidConverter accepts the common GUID string forms. A malformed string throws
                // and lands in the catch below.
                Guid ID = (Guid)gc.ConvertFromString(AGUID);
                System.Type objType = System.Type.GetTypeFromCLSID(ID);
                // In the scan below, the ?? operator skips Array.Find, and with it GetTypes, for
                // every assembly after a match is found. An assembly whose GetTypes throws is
                // passed over by the empty catch.
                if (objType == null)    // No COM here: take the loaded class with this CLSID
                    foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                        try { objType = objType ?? Array.Find(asm.GetTypes(), t => t.IsClass && t.GUID == ID); } catch { }
                // If neither lookup produced a type, objType is null and CreateInstance throws,
                // which the catch below handles.
                scMgr = System.Activator.CreateInstance(objType);
                // This cast throws InvalidCastException when the instance does not implement
                // ISoundCore, and that also ends in the catch.
                scCtrl = (CTSoundCore.ISoundCore)scMgr;

                // Must run after scMgr and scCtrl are set, since it binds hardware through scCtrl
                // and later casts scMgr for events.
                InitializeSoundCore();
            }
            catch (Exception e)
            {
                // bInternalTest is assigned here as well as in the constructor, so a failed
                // creation outside test mode leaves it false before the throw.
                bInternalTest = MalcolmUtil.IsInternalTest();
                if (bInternalTest)
                {
                    Util.PrintDebug("COM initialization fail: " + e.GetType());
                    CurrentContext = CTSoundCore._etContext.ETCONTEXT_STEREO;
                }
                else
                {
                    // Outside test mode the failure propagates out of the constructor as a plain
                    // Exception whose message is looked up by resource key. The original exception
                    // is not attached as the inner exception.
                    throw new System.Exception(MalcolmUtil.GetResourceString("resStrErrMissingComp"));
                }
            }
        }

        /// <summary>
        /// The callback is unregistered through scIEventNotify while scMgr is still alive, and only
        /// then is the object released. The release runs only when scMgr is a real COM object, so a
        /// managed instance found by the reflection fallback is left to the garbage collector.
        /// </summary>
        void ReleaseComObject()
        {
            if (scMgr != null)
            {
                if (scIEventNotify != null) scIEventNotify.UnregisterEventCallback();
                if (Marshal.IsComObject(scMgr)) Marshal.ReleaseComObject(scMgr);
            }
        }

        /// <summary>
        /// Binds to the endpoint, enumerates contexts, reads the current one, loads its feature
        /// list and registers for events, in that order. bIsInitialized is set before
        /// LoadFeatureSet because LoadFeatureSet returns early when it is false. Any exception ends
        /// initialization with only a debug message and leaves whichever flags were already set.
        /// </summary>
        void InitializeSoundCore()
        {
            CTSoundCore._stHardwareInfo hwInfo = new CTSoundCore._stHardwareInfo();

            try
            {
                Util.PrintDebug("Bind Hardware ID: " + EndpointID);

                // Bind to physical hardware after obtained endpoint ID
                hwInfo.infoType = CTSoundCore._etHardwareInfoType.ETHARDWAREINFOTYPE_ENDPOINTID;
                // The info member is replaced with a fresh union holding a MAX_PATH-sized
                // endpointId array before any data is copied into it.
                hwInfo.info = new CTSoundCore._utInfo();
                hwInfo.info.endpointId = new ushort[MAX_PATH];

                char[] aEndpointID = EndpointID.ToCharArray();
                // BlockCopy copies raw bytes, two per char, into the ushort array, so each char
                // becomes one element. For "abc" ByteLength is 6: elements 0 to 2 receive the
                // three characters and the rest stay zero, which ends the string. An ID longer
                // than MAX_PATH characters makes BlockCopy throw ArgumentException, which aborts
                // initialization through the outer catch.
                System.Buffer.BlockCopy(aEndpointID, 0, hwInfo.info.endpointId, 0, System.Buffer.ByteLength(aEndpointID));

                scCtrl.BindHardware(ref hwInfo);
                // Set immediately after binding, so BindHardwareSuccess can be true while
                // GetContextSuccess is false.
                bBindHardwareSuccess = true;
                // Clearing keeps the list to exactly what this enumeration reports.
                mModeIDList.Clear();

                // Enumerate available contexts for this device feature
                uint contextIndex = 0;
                // One struct is reused across iterations. Each EnumContexts call overwrites it,
                // and only contextId is kept.
                CTSoundCore._stContextInfo contextInfo = new CTSoundCore._stContextInfo();

                // The COM side signals the end of the list by failing. A COMException at index n
                // means contexts 0 to n-1 were all listed. Any other exception type escapes to the
                // outer catch and stops initialization.
                while (true)
                {
                    try
                    {
                        scCtrl.EnumContexts(contextIndex, ref contextInfo);
                        // The description is decoded only for the debug line; nothing else keeps
                        // it.
                        string description = Util.ConvertToString(contextInfo.szDescription);
                        mModeIDList.Add(contextInfo.contextId);
                        Util.PrintDebug(contextInfo.contextId + ": " + description);
                    }
                    catch (COMException)
                    {
                        // Leaving here makes contextIndex equal to the number of contexts listed.
                        break;
                    }
                    contextIndex += 1;
                }

                // Reads the active context into the shared field; from this point NewParamID
                // stamps this value.
                scCtrl.GetContext(ref CurrentContext);
                bGetContextSuccess = true;
                bIsInitialized = true;

                // Loads the feature list without switching context. ASetContext false skips both
                // the early return and the SetContext call inside LoadFeatureSet.
                LoadFeatureSet(CurrentContext, false);

                // Event registration is optional. A failure here is swallowed and only
                // scIEventNotify is reset, so the object stays initialized without events.
                try
                {
                    scEventMonitor = new EventMonitor();
                    // Subscribing before RegisterEventCallback means an event arriving during
                    // registration already has a handler.
                    scEventMonitor.CallbackHandler += evtCallbackHandler;
                    scIEventNotify = (CTSoundCore.IEventNotify)scMgr;
                    // The monitor object itself is handed to the COM side as the callback sink.
                    scIEventNotify.RegisterEventCallback(0xFF, scEventMonitor);
                }
                catch
                {
                    // Null here tells ReleaseComObject not to call UnregisterEventCallback.
                    scIEventNotify = null;
                }
            }
            catch (Exception e)
            {
                // Only the exception type is logged. The object stays uninitialized or partly
                // initialized, and callers see false from most calls.
                Util.PrintDebug("COM initialization fail: " + e.GetType());
            }
        }

        /// <summary>
        /// Re-reads the device's active context and rebuilds the feature list for it. Any exception
        /// gives false, including the NullReferenceException raised when no COM object exists.
        /// </summary>
        public bool RefreshContext()
        {
            try
            {
                // CurrentContext is overwritten in place through ref, so NewParamID already uses
                // the new context even if the reload below fails.
                scCtrl.GetContext(ref CurrentContext);
                // With ASetContext false the context is reloaded even when it equals the old one,
                // and the device is not switched. LoadFeatureSet's boolean result is not checked,
                // and it absorbs COM failures itself, so this method returns true in that case
                // too.
                LoadFeatureSet(CurrentContext, false);
                return true;
            }
            catch (Exception e)
            {
                Util.PrintDebug("Callback get context fail: " + e.GetType());
                return false;
            }
        }

        /// <summary>
        /// Rebuilds mFeatureInfoList for AContext, optionally switching the device to it first.
        /// Returns false when asked to switch to the context that is already current, when not
        /// initialized outside test mode, or on a COM failure. The cache is cleared before the
        /// initialization check, so every path past the first test leaves it empty or freshly
        /// filled.
        /// </summary>
        bool LoadFeatureSet(CTSoundCore._etContext AContext, bool ASetContext)
        {
            CTSoundCore._stContextInfo contextInfo = new CTSoundCore._stContextInfo();
            bool bControlFeature;
            CTSoundCore._stFeatureInfo featureInfo = new CTSoundCore._stFeatureInfo();

            // Switching to the current context returns false and keeps the existing cache. With
            // ASetContext false this test is skipped, so a reload of the same context proceeds.
            if (ASetContext && (AContext == CurrentContext)) 
                return false;

            // Clearing happens before the checks below, so an uninitialized call still empties the
            // cache.
            mFeatureInfoList.Clear();

            if (!bIsInitialized)
            {
                // Internal test without COM interface, return true by default
                if (bInternalTest)
                {
                    // In test mode the requested context becomes current without any device.
                    CurrentContext = AContext;
                    return true;
                }
                else return false;
            }

            try
            {
                // Set context if needed
                if (ASetContext)
                    scCtrl.SetContext(AContext, CTSoundCore._etRestoreState.ETRESTORESTATE_DEFAULT);

                // Get context info
                scCtrl.GetContextInfo(AContext, ref contextInfo);
                // GetContextInfo runs before CurrentContext is assigned. An unknown context throws
                // COMException here, and the method returns false with CurrentContext unchanged.
                Util.PrintDebug(Util.ConvertToString(contextInfo.szDescription));

                // CurrentContext is updated before the Bluetooth check because
                // GetBluetoothDeviceInfo builds its parameter ID through NewParamID, which stamps
                // CurrentContext.
                CurrentContext = AContext;

                // Enumerate available features
                bControlFeature = true;

                // Check valid Bluetooth device ID
                // Must get the feature list with the Bluetooth context first
                if (bCheckBTDeviceID)
                {
                    // A COMException from this first enumeration bypasses the loop and returns
                    // false through the outer handler, leaving the cache empty.
                    scCtrl.EnumFeatures(AContext, 0, ref featureInfo);
                    if (!CheckBluetoothConnectedToCorrectDevice())
                    {
                        // A device with other IDs leaves the feature list empty, yet the method
                        // still returns true. Every feature lookup afterwards then fails as if the
                        // context had no features.
                        bControlFeature = false;
                    }
                }

                // Skipped when the Bluetooth check failed, which leaves the cache empty.
                if (bControlFeature)
                {
                    uint featureIndex = 0;
                    // Same end-of-list convention as the context loop: the first failing index
                    // equals the feature count, which is printed before leaving.
                    while (true)
                    {
                        try
                        {
                            // featureInfo is reused across passes, and only featureId is stored.
                            scCtrl.EnumFeatures(AContext, featureIndex, ref featureInfo);
                            // Each feature starts with a null value, and LoadFeatureInfo fills its
                            // parameters on demand. A feature ID reported twice makes
                            // Hashtable.Add throw ArgumentException. That is not a COMException,
                            // so it leaves this method.
                            mFeatureInfoList.Add(featureInfo.featureId, null);
                            Util.PrintDebug(Util.ConvertToString(featureInfo.szDescription));
                        }
                        catch (COMException)
                        {
                            Util.PrintDebug("Total features: " + featureIndex);
                            break;
                        }
                        featureIndex += 1;
                    }
                }
            }
            catch (COMException ce)
            {
                // Only COMException is handled here; other exception types propagate to the
                // caller.
                Util.PrintDebug("COM initialization fail: " + ce.GetType());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the parameter table for a feature, enumerating it from the device on first use.
        /// It gives null for a feature not in the cache, and also for a listed feature when no
        /// device is bound. Enumeration stops at the first COMException. A feature whose first
        /// EnumParams fails therefore gets an empty table, which stays cached until
        /// RemoveFeatureInfo resets it.
        /// </summary>
        Hashtable LoadFeatureInfo(CTSoundCore._etFeature AFeatureID)
        {
            // Features not listed in the current context return null at once, without a device
            // call.
            if (mFeatureInfoList.ContainsKey(AFeatureID))
            {
                // Null marks a listed feature that is not yet enumerated. A loaded table, even an
                // empty one, is returned directly.
                if (mFeatureInfoList[AFeatureID] == null)
                {
                    // Without a device the entry stays null and the method returns null.
                    if (bIsInitialized)
                    {
                        Hashtable FeatureInfoTable = new Hashtable();
                        uint ParamIndex = 0;
                        CTSoundCore._stParamInfo StoreParamInfo;

                        while (true)
                        {
                            // A fresh struct on each pass means fields the device does not write
                            // start at their defaults instead of carrying over the previous
                            // parameter's values.
                            StoreParamInfo = new CTSoundCore._stParamInfo();

                            try
                            {
                                // The context argument is ETCONTEXT_INVALID rather than
                                // CurrentContext; the feature ID and the index alone select what
                                // is enumerated.
                                scCtrl.EnumParams(CTSoundCore._etContext.ETCONTEXT_INVALID, ParamIndex, AFeatureID, ref StoreParamInfo);

                                Util.PrintDebug(Util.ConvertToString(StoreParamInfo.szDescription));
                                // Keys come from GetUnionParamID, so later lookups built from a
                                // MalcolmControlID match them. A duplicate key throws
                                // ArgumentException, which is not caught here.
                                FeatureInfoTable.Add(GetUnionParamID(StoreParamInfo.paramId), StoreParamInfo);
                            }
                            catch (COMException)
                            {
                                // ParamIndex equals the number of parameters read before the
                                // failure.
                                Util.PrintDebug(ParamIndex.ToString());
                                break;
                            }
                            ParamIndex += 1;
                        }
                        // The table is stored only after the loop, so a partially filled table is
                        // never visible. If an ArgumentException escapes, the entry stays null.
                        mFeatureInfoList[AFeatureID] = FeatureInfoTable;
                    }
                }
                // The as cast yields null when the entry is still null.
                return mFeatureInfoList[AFeatureID] as Hashtable;
            }
            else
                return null;
        }

        /// <summary>
        /// Forwards each device event, tagged with EndpointID, to the public handler. The event is
        /// passed on unchanged, and no cache is updated here.
        /// </summary>
        private void HandleEventCallback(CTSoundCore._stEventInfo AEventInfo)
        {
            // Checked on every event, so toggling DeviceControlPermitted takes effect for the next
            // event without re-registering.
            if (!bDeviceControlPermitted) return;

            // With no consumer attached, the event ends after EventMonitor has logged it.
            if (evtSoundCoreCallbackHandler != null)
                evtSoundCoreCallbackHandler(EndpointID, AEventInfo);
        }

        /// <summary>
        /// Re-applies the current context with the FACTORY restore state. Only the device call
        /// happens; the cached parameter info and CurrentContext stay as they were. Any exception
        /// gives false.
        /// </summary>
        public bool RestoreDefault()
        {
            if (!bIsInitialized) 
                return false;

            try
            {
                // Uses CurrentContext as cached here. If SetContext changed the device context
                // without a following RefreshContext, the restore targets the cached context.
                scCtrl.SetContext(CurrentContext, CTSoundCore._etRestoreState.ETRESTORESTATE_FACTORY);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the ID maps to a parameter the device listed in the current context.
        /// Loading the feature's table may trigger enumeration, so the first call for a feature
        /// costs a series of device round trips.
        /// </summary>
        public bool HasMalcolmControlID(MalcolmControlID AID)
        {
            bool bResult = false;
            // The mapping happens even without a device. In that case the feature cache is empty
            // and the result is false.
            CTSoundCore._stParam AParamID = NewParamID(AID);
            Hashtable FeatureInfoTable = LoadFeatureInfo(AParamID.featureId);

            if (FeatureInfoTable != null)
            {
                int UnionParamID = GetUnionParamID(AParamID);
                if (FeatureInfoTable.ContainsKey(UnionParamID))
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Re-reads one parameter's info from the device into the cache. Without a device it
        /// returns true under MalcolmUtil.IsInternalTest() and false otherwise.
        /// </summary>
        public bool UpdateParamInfo(MalcolmControlID AID)
        {
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            return UpdateParamInfo(AParamID);
        }

        /// <summary>
        /// Queries GetParamInfo on the device and overwrites the cached entry, but only for
        /// parameters already in the cache. Unknown parameters and device errors both give false
        /// and leave the cache unchanged.
        /// </summary>
        bool UpdateParamInfo(CTSoundCore._stParam AParamID)
        {
            bool bResult = false;
            // Loading the table first may enumerate the whole feature, after which the single
            // parameter is read again below.
            Hashtable FeatureInfoTable = LoadFeatureInfo(AParamID.featureId);
            int UnionParamID;
            CTSoundCore._stParamInfo AParamInfo = new CTSoundCore._stParamInfo();

            if (FeatureInfoTable != null)
            {
                UnionParamID = GetUnionParamID(AParamID);
                if (FeatureInfoTable.ContainsKey(UnionParamID))
                {
                    try
                    {
                        scCtrl.GetParamInfo(AParamID, ref AParamInfo);
                        // Fresh device data replaces the enumerated info, for example new minimum
                        // or maximum values, which GetParamInfoRange then reports.
                        FeatureInfoTable[UnionParamID] = AParamInfo;
                        bResult = true;
                    }
                    catch { }
                }
            }
            return bResult;
        }

        /// <summary>
        /// A cache-only read that never calls the device, so ranges and attributes come from the
        /// last enumeration or UpdateParamInfo. The cast sits inside a try, so a failed unboxing
        /// gives false.
        /// </summary>
        bool GetParamInfo(CTSoundCore._stParam AParamID, ref CTSoundCore._stParamInfo AParamInfo)
        {
            bool bResult = false;
            Hashtable FeatureInfoTable = LoadFeatureInfo(AParamID.featureId);

            if (FeatureInfoTable != null)
            {
                int UnionParamID = GetUnionParamID(AParamID);
                if (FeatureInfoTable.ContainsKey(UnionParamID))
                {
                    try
                    {
                        AParamInfo = (CTSoundCore._stParamInfo)FeatureInfoTable[UnionParamID];
                        bResult = true;
                    }
                    catch { }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Thin wrapper over the device read. It returns true when the call returns, and false,
        /// with the exception type logged, when the call throws or no device is bound.
        /// SetParamValue, GetParamValueEx and SetParamValueEx have the same shape, except that the
        /// Ex pair logs nothing.
        /// </summary>
        bool GetParamValue(CTSoundCore._stParam AParamID, ref CTSoundCore._stParamValue AParamValue)
        {
            // The guard turns a null scCtrl into a plain false instead of an exception.
            if (!bIsInitialized) return false;

            try
            {
                scCtrl.GetParamValue(AParamID, ref AParamValue);
                return true;
            }
            catch (Exception e)
            {
                Util.PrintDebug("Fail to get param value: " + e.GetType());
                return false;
            }
        }

        bool SetParamValue(CTSoundCore._stParam AParamID, CTSoundCore._stParamValue AParamValue)
        {
            if (!bIsInitialized) return false;

            try
            {
                scCtrl.SetParamValue(AParamID, AParamValue);
                return true;
            }
            catch (Exception e)
            {
                Util.PrintDebug("Fail to set param value: " + e.GetType());
                return false;
            }
        }

        /// <summary>
        /// The _unsafe call reads from and writes into the unmanaged buffer in ParamData. Callers
        /// own that buffer: they allocate it with AllocHGlobal and free it after this returns.
        /// </summary>
        bool GetParamValueEx(CTSoundCore._stParam AParamID, ref CTSoundCore._PARAM_DATA ParamData)
        {
            if (!bIsInitialized) return false;

            try
            {
                scCtrl.GetParamValueEx_unsafe(AParamID, ref ParamData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// On false the caller still frees its buffer, and every caller in this class does so right
        /// after the call.
        /// </summary>
        bool SetParamValueEx(CTSoundCore._stParam AParamID, ref CTSoundCore._PARAM_DATA ParamData)
        {
            if (!bIsInitialized) return false;

            try
            {
                scCtrl.SetParamValueEx_unsafe(AParamID, ref ParamData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Turns the feature-specific member of a parameter ID into a plain int key for the
        /// per-feature tables. The switch reads the member that matches featureId; an ID with
        /// featureId ETFEATURE_PROCESSING_CRYSTALIZER, for example, yields (int)paramIdCrystalizer.
        /// LoadFeatureInfo uses it when filling a table, and HasMalcolmControlID, UpdateParamInfo
        /// and GetParamInfo use it when looking up, so keys match only because both sides go
        /// through this one mapping.
        /// </summary>
        int GetUnionParamID(CTSoundCore._stParam AParam)
        {
            switch (AParam.featureId)
            {
                case CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL:
                    return (int)AParam.paramId.paramIdMalcolmDeviceControl;

                case CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL:
                    return (int)AParam.paramId.paramIdProcessingControl;

                case CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL:
                    return (int)AParam.paramId.paramIdHWProfileControl;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_3DENGINE:
                    return (int)AParam.paramId.paramIdCMSS3D;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_DIALOGPLUS:
                    return (int)AParam.paramId.paramIdDialogPlus;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_SMARTVOLUME:
                    return (int)AParam.paramId.paramIdSmartVolume;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_CRYSTALIZER:
                    return (int)AParam.paramId.paramIdCrystalizer;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER:
                    return (int)AParam.paramId.paramIdGraphicEQ;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSENHANCEMENT:
                    return (int)AParam.paramId.paramIdXBass;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSMANAGEMENT:
                    return (int)AParam.paramId.paramIdBassManagement;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT:
                    return (int)AParam.paramId.paramIdSpeakerEnhancement;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR:
                    return (int)AParam.paramId.paramIdSpeakerCalibrator;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_SIMPLESURROUND:
                    return (int)AParam.paramId.paramIdSimpleSurround;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_EAXENVIRONMENT:
                    return (int)AParam.paramId.paramIdEAXEnvironment;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_EXBASSCONTROL:
                    return (int)AParam.paramId.paramIdEAX3;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX:
                    return (int)AParam.paramId.paramIdVIP_VoiceFX;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_SILENCER:
                    return (int)AParam.paramId.paramIdVIP_Silencer;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION:
                    return (int)AParam.paramId.paramIdVIP_NoiseReduction;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_AEC:
                    return (int)AParam.paramId.paramIdVIP_AEC;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME:
                    return (int)AParam.paramId.paramIdVIP_MicSmartVolume;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICARRAY:
                    return (int)AParam.paramId.paramIdVIP_MicArray;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ:
                    return (int)AParam.paramId.paramIdVIP_MicEQ;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_SYSTEM_REVERB:
                    return (int)AParam.paramId.paramIdReverb;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_PITCHSHIFT:
                    return (int)AParam.paramId.paramIdPitchShift;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_DOLBYDIGITAL:
                    return (int)AParam.paramId.paramIdDolbyDigital;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_DTS:
                    return (int)AParam.paramId.paramIdDTS;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_DOLBYTRUEHD:
                    return (int)AParam.paramId.paramIdDolbyTrueHD;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_DDLIVEPC:
                    return (int)AParam.paramId.paramIdDDLive;
                
                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_INTERACTIVEPC:
                    return (int)AParam.paramId.paramIdDTSInteractive;
                
                case CTSoundCore._etFeature.ETFEATURE_EFX_MASTER_CONTROL:
                    return (int)AParam.paramId.paramIdEfxMasterControl;
                
                case CTSoundCore._etFeature.ETFEATURE_SPKHP_SURROUND_TYPE:
                    return (int)AParam.paramId.paramIdSurroundType;

                case CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_EXTENSION:
                    return (int)AParam.paramId.paramIdUSBPowerOverdrive;

                case CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_BLUETOOTH:
                    return (int)AParam.paramId.paramIdBluetoothAutoConnect;

                case CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_PERMISSION:
                    return (int)AParam.paramId.paramIdDeviceControlPermission;

                case CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_LED_CONTROL:
                    return (int)AParam.paramId.paramIdLEDControl;
                    
                case CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_SIREN_CONTROL:
                    return (int)AParam.paramId.paramIdSirenControl;

                case CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS:
                    return (int)AParam.paramId.paramIdMiscellaneous;

                case CTSoundCore._etFeature.ETFEATURE_PROCESSING_WAVETEST:
                    return (int)AParam.paramId.paramIdWaveTest;
                    
                default:
                    // Any feature without its own case reads paramIdInvalid as the key.
                    return (int)AParam.paramId.paramIdInvalid;
            }
        }

        /// <summary>
        /// A feature is valid when its table loads with at least one parameter. A feature that is
        /// not in the cache gives bInternalTest, so in test mode every feature reads as valid.
        /// </summary>
        public bool ValidateFeature(CTSoundCore._etFeature AFeatureID)
        {
            // A null table means the feature is not listed or, without a device, not loaded.
            Hashtable FeatureInfoTable = LoadFeatureInfo(AFeatureID);
            if (FeatureInfoTable != null)
                return (FeatureInfoTable.Count > 0);
            else
                return bInternalTest;
        }
        
        /// <summary>
        /// Validity means the parameter is present in its feature's cached table; no value is read.
        /// </summary>
        public bool ValidateParamInfo(MalcolmControlID AID)
        {
            // Without a device the cache is empty, so the test-mode flag is returned instead of a
            // lookup.
            if (!bIsInitialized)
                // Internal test
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamInfo AParamInfo = new CTSoundCore._stParamInfo();
            
            return GetParamInfo(AParamID, ref AParamInfo);
        }

        /// <summary>
        /// Like the overload above, but it also returns the parameter's attribute bits from the
        /// cache. AParamAttribute is left untouched when the lookup fails.
        /// </summary>
        public bool ValidateParamInfo(MalcolmControlID AID, ref uint AParamAttribute)
        {
            if (!bIsInitialized) 
                // Internal test
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamInfo AParamInfo  = new CTSoundCore._stParamInfo();

            // Reads from the cache only; calling UpdateParamInfo first picks up changed
            // attributes.
            if (GetParamInfo(AParamID, ref AParamInfo))
            {
                AParamAttribute = AParamInfo.paramAttrib;
                return true;
            }
            else 
                return false;
        }

        /// <summary>
        /// Exposes the cached table itself. Callers see later UpdateParamInfo changes, and any
        /// edits they make affect this object's lookups.
        /// </summary>
        public Hashtable GetFeatureInfo(CTSoundCore._etFeature AFeatureID)
        {
            return LoadFeatureInfo(AFeatureID);
        }

        /// <summary>
        /// Reads the default, minimum, maximum and step from the cached info, for float parameters
        /// only. All outputs stay zero on any failure. In test mode without a device it returns a
        /// fixed range of 0 to 1 with default 0.5 and step 0.01.
        /// </summary>
        public bool GetParamInfoRange(MalcolmControlID AID, out double ADefValue, out double AMinValue, out double AMaxValue, out double AStepSize, out uint AParamAttribute)
        {
            ADefValue = 0.0;
            AMinValue = 0.0;
            AMaxValue = 0.0;
            AStepSize = 0.0;
            AParamAttribute = 0;

            if (!bIsInitialized)
            {
                // Internal test
                if (MalcolmUtil.IsInternalTest())
                {
                    ADefValue = 0.5;
                    AMinValue = 0.0;
                    AMaxValue = 1.0;
                    AStepSize = 0.01;
                    AParamAttribute = 0;
                    return true;
                }
                else return false;
            }

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamInfo AParamInfo = new CTSoundCore._stParamInfo();

            if (GetParamInfo(AParamID, ref AParamInfo))
            {
                // Other parameter types fail here even when cached, because every output is read
                // from the floatVal member.
                if (AParamInfo.paramType == CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT)
                {
                    ADefValue = AParamInfo.defaultVal.paramVal.floatVal;
                    AMinValue = AParamInfo.minVal.paramVal.floatVal;
                    AMaxValue = AParamInfo.maxVal.paramVal.floatVal;
                    AStepSize = AParamInfo.stepSize.paramVal.floatVal;
                    AParamAttribute = AParamInfo.paramAttrib;
                    Util.PrintDebug("Get Param info " + AID.ToString() + ": Default " + AParamInfo.defaultVal.paramVal.floatVal.ToString() +
                        " / Min " + AParamInfo.minVal.paramVal.floatVal.ToString() +
                        " / Max " + AParamInfo.maxVal.paramVal.floatVal.ToString() +
                        " / Step " + AParamInfo.stepSize.paramVal.floatVal.ToString() +
                        " / Attribute " + AParamInfo.paramAttrib.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Formats the live value by its reported type. Booleans appear as their raw byte, so a
        /// true value of 0x01 gives "1". DWORDs are written in decimal, and floats use the
        /// invariant culture. An unlisted type leaves the string empty and the method returns
        /// false. Without a device it returns the test-mode flag with an empty string.
        /// </summary>
        public bool GetParamAsHWProfileString(MalcolmControlID AID, out string AStrValue)
        {
            AStrValue = "";
            
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            // A failed read logs the ID name and returns false with the string still empty.
            if (GetParamValue(AParamID, ref ParamValue))
            {
                switch (ParamValue.paramType)
                {
                    case CTSoundCore._etParamType.ETPARAM_TYPE_BOOLEAN:
                        AStrValue = ParamValue.paramVal.boolVal.ToString();
                        break;
                    case CTSoundCore._etParamType.ETPARAM_TYPE_DWORD:
                        AStrValue = ParamValue.paramVal.dwordVal.ToString();
                        break;
                    case CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT:
                        // Invariant culture keeps the decimal separator a period, so 0.5 stays
                        // "0.5" where a comma-decimal culture would write "0,5".
                        AStrValue = ParamValue.paramVal.floatVal.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
                Util.PrintDebug("Get Param Value as string: " + AStrValue);
                // An empty string means the value type matched none of the cases above.
                return (AStrValue != "");
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as string: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads a float value and divides it by the span of its cached range. Equal minimum and
        /// maximum divide by zero, which for float gives infinity or NaN rather than an exception.
        /// Non-float values, a failed read and a failed range lookup all give false after the final
        /// debug line.
        /// </summary>
        public bool GetParamAsPercentageString(MalcolmControlID AID, out string AStrValue)
        {
            AStrValue = "";
            
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            if (GetParamValue(AParamID, ref ParamValue))
            {
                // Only float values have a range to divide by.
                if (ParamValue.paramType == CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT)
                {
                    double ADefValue;
                    double AMinValue;
                    double AMaxValue;
                    double AStepSize;
                    uint AParamAttribute;

                    // The range comes from the cache while the value comes from the device, so a
                    // stale cache gives a span that does not match the device.
                    if (GetParamInfoRange(AID, out ADefValue, out AMinValue, out AMaxValue, out AStepSize, out AParamAttribute))
                    {
                        // The span is cast to float before dividing. With minimum 0 and maximum 1,
                        // a value of 0.25 gives 0.25; with minimum 0 and maximum 100, a value of
                        // 40 gives 0.4.
                        float fPercent = ParamValue.paramVal.floatVal / (float)(AMaxValue - AMinValue);
                        AStrValue = fPercent.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        Util.PrintDebug("Get Param Percentage " + AID.ToString() + " " + AStrValue);
                        return true;
                    }
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                }
            }

            // Every failure path reaches this line, including a type mismatch and a failed range
            // lookup.
            Util.PrintDebug("Fail to get Param Value as percentage string: " + AID.ToString());
            return false;
        }

        /// <summary>
        /// Same as GetParamAsHWProfileString, except that booleans become MalString.StringTrue when
        /// the byte is exactly 0x01 and MalString.StringFalse for any other byte.
        /// </summary>
        public bool GetParamAsString(MalcolmControlID AID, out string AStrValue)
        {
            AStrValue = "";
            
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            if (GetParamValue(AParamID, ref ParamValue))
            {
                switch (ParamValue.paramType)
                {
                    case CTSoundCore._etParamType.ETPARAM_TYPE_BOOLEAN:
                        // Only 0x01 counts as true, so a byte of 0x02 shows StringFalse.
                        AStrValue = ((ParamValue.paramVal.boolVal == 0x01) ? MalString.StringTrue : MalString.StringFalse);
                        break;
                    case CTSoundCore._etParamType.ETPARAM_TYPE_DWORD:
                        AStrValue = ParamValue.paramVal.dwordVal.ToString();
                        break;
                    case CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT:
                        AStrValue = ParamValue.paramVal.floatVal.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
                Util.PrintDebug("Get Param Value as string: " + AStrValue);
                return (AStrValue != "");
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as string: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// True only when the read succeeds and the value is boolean. Any byte other than 0x01
        /// reads as false. Without a device AEnable is false and the result is the test-mode flag.
        /// </summary>
        public bool GetParamBool(MalcolmControlID AID, out bool AEnable)
        {
            AEnable = false;
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            if (GetParamValue(AParamID, ref ParamValue))
            {
                if (ParamValue.paramType == CTSoundCore._etParamType.ETPARAM_TYPE_BOOLEAN)
                {
                    AEnable = ParamValue.paramVal.boolVal == 0x01;
                    Util.PrintDebug("Get Param Bool " + AID.ToString() + " " +  AEnable.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as bool: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes 0x01 or 0x00 with the BOOLEAN type tag. Without a device it returns false, unlike
        /// the getters, which report success in test mode.
        /// </summary>
        public bool SetParamBool(MalcolmControlID AID, bool AEnable)
        {
            if (!bIsInitialized) return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            ParamValue.paramType = CTSoundCore._etParamType.ETPARAM_TYPE_BOOLEAN;
            ParamValue.paramVal.boolVal = AEnable ? (byte)0x01 : (byte)0x00;
            
            Util.PrintDebug("Set Param " + AID.ToString() + " " + AEnable.ToString());

            return SetParamValue(AParamID, ParamValue);
        }

        public bool GetParamInt(MalcolmControlID AID, out uint AValue)
        {
            AValue = 0;
            if (!bIsInitialized) return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            if (GetParamValue(AParamID, ref ParamValue))
            {
                if (ParamValue.paramType == CTSoundCore._etParamType.ETPARAM_TYPE_DWORD)
                {
                    AValue = ParamValue.paramVal.dwordVal;
                    // The debug line shows the value in hex, so 255 appears as FF.
                    Util.PrintDebug("Get Param Value as integer: " + AValue.ToString("X"));
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as integer: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Wraps the value with the DWORD type tag; whether the parameter accepts that type is
        /// decided by the device call.
        /// </summary>
        public bool SetParamInt(MalcolmControlID AID, uint AValue)
        {
            if (!bIsInitialized) return false;
            
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            ParamValue.paramType = CTSoundCore._etParamType.ETPARAM_TYPE_DWORD;
            ParamValue.paramVal.dwordVal = AValue;

            Util.PrintDebug("Set Param " + AID.ToString() + " " + AValue.ToString());

            return SetParamValue(AParamID, ParamValue);
        }

        /// <summary>
        /// Reads a float value. A value of any other type fails instead of being converted.
        /// </summary>
        public bool GetParamFloat(MalcolmControlID AID, out float AValue)
        {
            AValue = 0.0f;

            if (!bIsInitialized) return MalcolmUtil.IsInternalTest();

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            if (GetParamValue(AParamID, ref ParamValue))
            {
                if (ParamValue.paramType == CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT)
                {
                    AValue = ParamValue.paramVal.floatVal;
                    Util.PrintDebug("Get Param Value as float: " + AValue.ToString());
                    return true;
                }
                else
                {
                    Util.PrintDebug("Type mis-match: " + AID.ToString());
                    return false;
                }
            }
            else
            {
                Util.PrintDebug("Fail to get Param Value as float: " + AID.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends the float with the FLOAT type tag. No range check happens here; the cached minimum
        /// and maximum are not consulted.
        /// </summary>
        public bool SetParamFloat(MalcolmControlID AID, float AValue)
        {
            if (!bIsInitialized) return false;
            
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stParamValue ParamValue = new CTSoundCore._stParamValue();

            ParamValue.paramType = CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT;
            ParamValue.paramVal.floatVal = AValue;

            Util.PrintDebug("Set Param " + AID.ToString() + " " + AValue.ToString());

            return SetParamValue(AParamID, ParamValue);
        }

        /// <summary>
        /// Text form of GetActivePreset. Because a failure also produces "0", the return value is
        /// what separates a failure from preset 0.
        /// </summary>
        public bool GetActivePresetAsString(MalcolmControlID AID, out string AStrValue)
        {
            uint APresetIndex;

            if (GetActivePreset(AID, out APresetIndex))
            {
                AStrValue = APresetIndex.ToString();
                return true;
            }
            else
            {
                // Set so the caller always receives a parseable number.
                AStrValue = "0";
                return false;
            }
        }

        /// <summary>
        /// Reads the active preset through the Ex path. It allocates a buffer the size of
        /// stPresetData, lets the device fill it and takes presetId. The buffer is freed on both
        /// the success and the failure path.
        /// </summary>
        public bool GetActivePreset(MalcolmControlID AID, out uint AIndex)
        {
            AIndex = 0;
            
            // Without a device, AIndex is 0 and the test-mode flag is returned.
            if (!bIsInitialized) 
                return MalcolmUtil.IsInternalTest();

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            stPresetData presetData = new stPresetData();
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(presetData));
            // paramSize tells the callee how many bytes the buffer holds.
            ParamData.paramSize = (uint)Marshal.SizeOf(presetData);

            if (GetParamValueEx(AParamID, ref ParamData))
            {
                // The reply is read back from the same buffer the request used.
                presetData = (stPresetData)Marshal.PtrToStructure(ParamData.paramData, typeof(stPresetData));
                AIndex = presetData.presetId;
                Util.PrintDebug("Get Active Preset " + AID.ToString() + ": " + AIndex.ToString());
                bResult = true;
            }
            else Util.PrintDebug("Active Preset Error: " + AID.ToString());

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Writes a single stPresetData holding the index, sends it through SetParamValueEx and
        /// frees the buffer whatever the result.
        /// </summary>
        public bool SetActivePreset(MalcolmControlID AID, uint AIndex)
        {
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            stPresetData presetData = new stPresetData();
            presetData.presetId = AIndex;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(presetData));
            // StructureToPtr is called with fDeleteOld false, because the memory is fresh from
            // AllocHGlobal and holds no earlier structure to clean up.
            Marshal.StructureToPtr(presetData, ParamData.paramData, false);
            ParamData.paramSize = (uint)Marshal.SizeOf(presetData);

            Util.PrintDebug("Set Param Ex" + AID.ToString() + " " + AIndex.ToString());

            // The result is captured before freeing, because the buffer has to stay allocated
            // until the call has returned.
            bool bResult = SetParamValueEx(AParamID, ref ParamData);
            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Enumerates presets by index. Each pass writes the index into the shared buffer and asks
        /// the device to fill the entry, and the loop stops at the first failed read. Returns true
        /// whenever a device is bound, even with zero presets.
        /// </summary>
        public bool GetPresetList(MalcolmControlID AID, List<stEnumPresetData> APresetList)
        {
            APresetList.Clear();
            
            // The list was cleared above, so it is empty when this returns false.
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            stEnumPresetData enumData = new stEnumPresetData();
            enumData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            // One buffer serves every pass of the loop and is freed once at the end.
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumData);
            uint i = 0;

            while (true)
            {
                // Rewritten on every pass because the previous read overwrote the buffer with a
                // full entry. Writing enumData puts the next index back in.
                Marshal.StructureToPtr(enumData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    stEnumPresetData presetData = new stEnumPresetData();
                    presetData = (stEnumPresetData)Marshal.PtrToStructure(ParamData.paramData, typeof(stEnumPresetData));
                    // SavePreset writes names as UTF-16 bytes, and this line decodes them with
                    // ConvertToUnicodeString.
                    Util.PrintDebug(Util.ConvertToUnicodeString(presetData.presetInfo.presetName));
                    APresetList.Add(presetData);
                }
                else
                {
                    // Entries after the first failing index are never requested.
                    break;
                }
                enumData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            // True even when the list is empty, so callers check the count.
            return true;
        }

        /// <summary>
        /// Sends a save request carrying the name through SetParamValueEx. Names longer than
        /// MaxPresetChars are cut to that many characters first.
        /// </summary>
        public bool SavePreset(MalcolmControlID AID, string AName)
        {
            if (!bIsInitialized) 
                return false;

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            stSavePresetData savePresetData = new stSavePresetData();
            // The name buffer holds two bytes per allowed character. With a limit of 32 it is 64
            // bytes, and a four-letter name fills 8 of them while the rest stay zero.
            savePresetData.presetName = new byte[(MalcolmControl.MaxPresetChars * 2)];
            // Length counts UTF-16 code units, so the cut is made by char and not by visible
            // character.
            if (AName.Length > MalcolmControl.MaxPresetChars)
                AName = AName.Substring(0, MalcolmControl.MaxPresetChars);
            // Encoding.Unicode writes little-endian UTF-16. After the cut above the bytes always
            // fit in the buffer, since each char takes exactly two bytes.
            System.Text.Encoding.Unicode.GetBytes(AName, 0, AName.Length, savePresetData.presetName, 0);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(savePresetData));
            Marshal.StructureToPtr(savePresetData, ParamData.paramData, false);
            ParamData.paramSize = (uint)Marshal.SizeOf(savePresetData);

            Util.PrintDebug("Save Preset " + AID.ToString() + " " + AName);

            bResult = SetParamValueEx(AParamID, ref ParamData);
            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Sends the preset number as a stPresetData. A negative APresetID wraps in the uint cast,
        /// so -1 becomes 4294967295.
        /// </summary>
        public bool RemovePreset(MalcolmControlID AID, int APresetID)
        {
            if (!bIsInitialized) 
                return false;

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            stPresetData removePresetData = new stPresetData();
            removePresetData.presetId = (uint)APresetID;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(removePresetData));
            Marshal.StructureToPtr(removePresetData, ParamData.paramData, false);
            ParamData.paramSize = (uint)Marshal.SizeOf(removePresetData);

            Util.PrintDebug("Remove Preset " + AID.ToString() + " " + APresetID.ToString());

            bResult = SetParamValueEx(AParamID, ref ParamData);
            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Lists speaker configurations with the same index-in, entry-out loop as GetPresetList.
        /// The debug line prints each speakerMask in hex.
        /// </summary>
        public bool GetSpkConfigList(MalcolmControlID AID, List<CTSoundCore._stEnumSpeakerConfigData> ASpkConfigList)
        {
            ASpkConfigList.Clear();
            
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stEnumSpeakerConfigData configData = new CTSoundCore._stEnumSpeakerConfigData();
            configData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(configData));
            ParamData.paramSize = (uint)Marshal.SizeOf(configData);
            uint i = 0;

            while (true)
            {
                // Rewritten on each pass so the request holds the next index rather than the last
                // reply.
                Marshal.StructureToPtr(configData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stEnumSpeakerConfigData speakerConfig = new CTSoundCore._stEnumSpeakerConfigData();
                    speakerConfig = (CTSoundCore._stEnumSpeakerConfigData)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stEnumSpeakerConfigData));
                    Util.PrintDebug("Speaker Config " + i.ToString() + ": " + speakerConfig.speakerMask.ToString("X"));
                    ASpkConfigList.Add(speakerConfig);
                }
                else
                {
                    break;
                }
                configData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            // True whenever a device is bound, even if no configuration was listed.
            return true;
        }

        /// <summary>
        /// Enumerates speaker EQ presets for one speaker configuration. The request carries
        /// speakerConfig and an index inside SEPreset; the index advances on each pass while
        /// speakerConfig stays fixed, so every entry belongs to the same configuration.
        /// </summary>
        public bool GetSpeakerEQList(MalcolmControlID AID, uint ASpeakerConfig, List<CTSoundCore._stEnumSpeakerEnhancementPresetV2> ASpeakerEQList)
        {
            ASpeakerEQList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stEnumSpeakerEnhancementPresetV2 enumPreset = new CTSoundCore._stEnumSpeakerEnhancementPresetV2();
            enumPreset.SEPreset = new CTSoundCore._stSpeakerEnhancementPreset();
            enumPreset.SEPreset.index = 0;
            enumPreset.SEPreset.speakerConfig = ASpeakerConfig;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumPreset));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumPreset);
            uint i = 0;

            while (true)
            {
                // Rewritten on each pass so the index and speakerConfig sent come from enumPreset
                // and not from the last entry the device wrote.
                Marshal.StructureToPtr(enumPreset, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stEnumSpeakerEnhancementPresetV2 StoreSpeakerEQInfo = new CTSoundCore._stEnumSpeakerEnhancementPresetV2();
                    StoreSpeakerEQInfo = (CTSoundCore._stEnumSpeakerEnhancementPresetV2)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stEnumSpeakerEnhancementPresetV2));
                    Util.PrintDebug("Speaker EQ " + i.ToString() + ": " + StoreSpeakerEQInfo.presetId + " / " + Util.ConvertToString(StoreSpeakerEQInfo.displayName) + " / " + Util.ConvertToString(StoreSpeakerEQInfo.imageFile));
                    ASpeakerEQList.Add(StoreSpeakerEQInfo);
                }
                else
                {
                    break;
                }
                enumPreset.SEPreset.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            Util.PrintDebug("Speaker EQ Total: " + ASpeakerEQList.Count);
            // An empty result returns false here, unlike GetSpkConfigList.
            return (ASpeakerEQList.Count > 0);
        }

        /// <summary>
        /// Reads the current EQ index for the given speaker configuration. ASpeakerEQIndex is
        /// written only on success.
        /// </summary>
        public bool GetCurrentSpeakerEQ(MalcolmControlID AID, uint ASpeakerConfig, ref uint ASpeakerEQIndex)
        {
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stSpeakerEnhancementPreset SpeakerEQInfo = new CTSoundCore._stSpeakerEnhancementPreset();
            // The request carries the configuration, and the reply's index is the selected EQ.
            SpeakerEQInfo.speakerConfig = ASpeakerConfig;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(SpeakerEQInfo));
            ParamData.paramSize = (uint)Marshal.SizeOf(SpeakerEQInfo);
            bool bResult = false;

            Marshal.StructureToPtr(SpeakerEQInfo, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                CTSoundCore._stSpeakerEnhancementPreset SpeakerPresetInfo = new CTSoundCore._stSpeakerEnhancementPreset();
                SpeakerPresetInfo = (CTSoundCore._stSpeakerEnhancementPreset)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stSpeakerEnhancementPreset));
                ASpeakerEQIndex = SpeakerPresetInfo.index;
                Util.PrintDebug("Current Speaker EQ Index: " + SpeakerPresetInfo.index);
                bResult = true;
            }
            else Util.PrintDebug("Fail to get current Speaker EQ Index");

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Sets the EQ index for a speaker configuration in a single Ex write and frees the buffer
        /// whatever the result.
        /// </summary>
        public bool SetCurrentSpeakerEQ(MalcolmControlID AID, uint ASpeakerConfig, uint ASpeakerEQIndex)
        {
            if (!bIsInitialized) return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stSpeakerEnhancementPreset SpeakerEQInfo = new CTSoundCore._stSpeakerEnhancementPreset();
            SpeakerEQInfo.speakerConfig = ASpeakerConfig;
            SpeakerEQInfo.index = ASpeakerEQIndex;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(SpeakerEQInfo));
            ParamData.paramSize = (uint)Marshal.SizeOf(SpeakerEQInfo);

            Marshal.StructureToPtr(SpeakerEQInfo, ParamData.paramData, false);

            Util.PrintDebug("Set Current Speaker EQ: " + SpeakerEQInfo.index.ToString() + " / " + SpeakerEQInfo.speakerConfig.ToString());

            bool bResult = SetParamValueEx(AParamID, ref ParamData);
            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Lists VIP input sources by index. Returns true only when at least one source was listed.
        /// </summary>
        public bool GetVIPSourceList(MalcolmControlID AID, List<stVIPInputSourceInfo> AVIPSourceList)
        {
            AVIPSourceList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            stVIPInputSourceInfo enumData = new stVIPInputSourceInfo();
            enumData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumData);
            uint i = 0;

            Util.PrintDebug("Enum VIP Input Source");
            while (true)
            {
                Marshal.StructureToPtr(enumData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    stVIPInputSourceInfo VIPSourceInfo = new stVIPInputSourceInfo();
                    VIPSourceInfo = (stVIPInputSourceInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(stVIPInputSourceInfo));
                    // deviceId is a char array, and new String copies all of it, including any
                    // trailing zero characters.
                    Util.PrintDebug("VIP Input Source " + i.ToString() + ": " + new String(VIPSourceInfo.deviceId));
                    AVIPSourceList.Add(VIPSourceInfo);
                }
                else
                {
                    break;
                }
                enumData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return (AVIPSourceList.Count > 0);
        }

        /// <summary>
        /// Lists jack device configurations by index. Returns true even when none are listed, as
        /// long as a device is bound.
        /// </summary>
        public bool GetJackDeviceConfigList(MalcolmControlID AID, List<stEnumDeviceConfigurationData> ADeviceConfigList)
        {
            ADeviceConfigList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            stEnumDeviceConfigurationData enumData = new stEnumDeviceConfigurationData();
            enumData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumData);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(enumData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    stEnumDeviceConfigurationData jackConfig = new stEnumDeviceConfigurationData();
                    jackConfig = (stEnumDeviceConfigurationData)Marshal.PtrToStructure(ParamData.paramData, typeof(stEnumDeviceConfigurationData));
                    Util.PrintDebug("Jack Device Config: " + jackConfig.jackUsageConfig.ToString("X"));
                    ADeviceConfigList.Add(jackConfig);
                }
                else
                {
                    break;
                }
                enumData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Copies the multiplex-output cache into the caller's list. The cache is refreshed from
        /// the device first when asked, and always on first use.
        /// </summary>
        public bool GetMultiplexOutputsList(MalcolmControlID AID, List<CTSoundCore._stEnumMultiplexOutputsItemsData> AMultiOutputsList, bool AForceUpdateCache)
        {
            AMultiOutputsList.Clear();

            // False means the refresh failed, and in that case the cache was cleared.
            if (InitializeMultiplexOutputsList(AID, AForceUpdateCache))
            {
                // AddRange copies each struct value into the caller's list, so later cache
                // refreshes do not change it.
                AMultiOutputsList.AddRange(EnumMultiOutputsList);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Always refreshes the cache, then looks for an entry whose dwItem equals the enum value.
        /// For example, a cache holding items 1 and 4 answers true for 4 and false for 2.
        /// </summary>
        public bool HasMultiplexOutputs(MalcolmControlID AID, etMultiplexOutputs AMultiplexOutputs)
        {
            if (InitializeMultiplexOutputsList(AID, true))
            {
                // Linear scan over the freshly read cache.
                for (int i = 0; i < EnumMultiOutputsList.Count; i++)
                {
                    if (EnumMultiOutputsList[i].dwItem == (uint)AMultiplexOutputs)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the cache list on the first call and forces a fill then, whatever the caller
        /// passed. On later calls a false flag reuses the existing contents.
        /// </summary>
        private bool InitializeMultiplexOutputsList(MalcolmControlID AID, bool AForceUpdateCache)
        {
            if (EnumMultiOutputsList == null)
            {
                EnumMultiOutputsList = new List<CTSoundCore._stEnumMultiplexOutputsItemsData>();
                // Forcing here guarantees a first fill even when the caller passed false.
                AForceUpdateCache = true;
            }

            if (AForceUpdateCache)
            {
                // A failed refresh leaves the cache empty, because the private overload clears its
                // list before checking bIsInitialized.
                if (!GetMultiplexOutputsList(AID, EnumMultiOutputsList))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same index loop as the other enumerations, filling whichever list it is given. Only
        /// InitializeMultiplexOutputsList calls it, always with the cache list.
        /// </summary>
        private bool GetMultiplexOutputsList(MalcolmControlID AID, List<CTSoundCore._stEnumMultiplexOutputsItemsData> AMultiOutputsList)
        {
            // Clearing before the initialization check is what empties the cache on failure.
            AMultiOutputsList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stEnumMultiplexOutputsItemsData enumMultiData = new CTSoundCore._stEnumMultiplexOutputsItemsData();
            enumMultiData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumMultiData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumMultiData);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(enumMultiData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stEnumMultiplexOutputsItemsData jackConfig = new CTSoundCore._stEnumMultiplexOutputsItemsData();
                    jackConfig = (CTSoundCore._stEnumMultiplexOutputsItemsData)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stEnumMultiplexOutputsItemsData));
                    Util.PrintDebug("Enum Multiplex Outputs " + i.ToString() + ": " + jackConfig.dwItem);
                    AMultiOutputsList.Add(jackConfig);
                }
                else
                {
                    break;
                }
                enumMultiData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            // True with zero items, as long as a device is bound.
            return true;
        }

        /// <summary>
        /// Lists multiplex inputs by index. The result is not cached, and the method returns true
        /// whenever a device is bound.
        /// </summary>
        public bool GetMultiplexInputsList(MalcolmControlID AID, List<CTSoundCore._stEnumMultiplexInputItemsData> AMultiInputsList)
        {
            AMultiInputsList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stEnumMultiplexInputItemsData enumMultiData = new CTSoundCore._stEnumMultiplexInputItemsData();
            enumMultiData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumMultiData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumMultiData);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(enumMultiData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stEnumMultiplexInputItemsData multiInputConfig = new CTSoundCore._stEnumMultiplexInputItemsData();
                    multiInputConfig = (CTSoundCore._stEnumMultiplexInputItemsData)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stEnumMultiplexInputItemsData));
                    Util.PrintDebug("Enum Multiplex Inputs " + i.ToString() + ": " + multiInputConfig.dwItem);
                    AMultiInputsList.Add(multiInputConfig);
                }
                else
                {
                    break;
                }
                enumMultiData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Lists direct-monitor input sources by index. Each entry's name and device ID are
        /// converted only for the debug line. Returns true with zero entries too.
        /// </summary>
        public bool GetDirectMonitorInputSourceList(MalcolmControlID AID, List<CTSoundCore._stDirectMonitorInputSourceInfo> ADirectMonitorList)
        {
            ADirectMonitorList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stDirectMonitorInputSourceInfo directMonitorData = new CTSoundCore._stDirectMonitorInputSourceInfo();
            directMonitorData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(directMonitorData));
            ParamData.paramSize = (uint)Marshal.SizeOf(directMonitorData);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(directMonitorData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stDirectMonitorInputSourceInfo storeDirectMonitorInfo = new CTSoundCore._stDirectMonitorInputSourceInfo();
                    storeDirectMonitorInfo = (CTSoundCore._stDirectMonitorInputSourceInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stDirectMonitorInputSourceInfo));
                    Util.PrintDebug("Enum Direct Monitor Input Source " + i.ToString() + ": " + storeDirectMonitorInfo.source.ToString() + " / " + Util.ConvertToString(storeDirectMonitorInfo.DeviceName) + " / " + Util.ConvertToString(storeDirectMonitorInfo.deviceId));
                    ADirectMonitorList.Add(storeDirectMonitorInfo);
                }
                else
                {
                    break;
                }
                directMonitorData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Lists associated devices by index. Returns false when none are listed.
        /// </summary>
        public bool GetAssociatedDeviceList(MalcolmControlID AID, List<CTSoundCore._stAssociatedDeviceInfo> AAssociatedDeviceList)
        {
            AAssociatedDeviceList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stAssociatedDeviceInfo associatedDevice = new CTSoundCore._stAssociatedDeviceInfo();
            associatedDevice.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(associatedDevice));
            ParamData.paramSize = (uint)Marshal.SizeOf(associatedDevice);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(associatedDevice, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stAssociatedDeviceInfo storeAssociatedDevice = new CTSoundCore._stAssociatedDeviceInfo();
                    storeAssociatedDevice = (CTSoundCore._stAssociatedDeviceInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stAssociatedDeviceInfo));
                    Util.PrintDebug("Enum Associated Device Info " + i.ToString() + ": " + Util.ConvertToString(storeAssociatedDevice.DeviceName) + " / " + Util.ConvertToString(storeAssociatedDevice.deviceId));
                    AAssociatedDeviceList.Add(storeAssociatedDevice);
                }
                else
                {
                    break;
                }
                associatedDevice.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return (AAssociatedDeviceList.Count > 0);
        }

        /// <summary>
        /// Lists microphone configuration sources by index. Returns false when none are listed.
        /// </summary>
        public bool GetMicrophoneConfigSourceList(MalcolmControlID AID, List<CTSoundCore._stMicrophoneConfigSourceInfo> AMicrophoneConfigSrcList)
        {
            AMicrophoneConfigSrcList.Clear();

            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stMicrophoneConfigSourceInfo enumData = new CTSoundCore._stMicrophoneConfigSourceInfo();
            enumData.index = 0;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumData);
            uint i = 0;

            while (true)
            {
                Marshal.StructureToPtr(enumData, ParamData.paramData, false);
                if (GetParamValueEx(AParamID, ref ParamData))
                {
                    CTSoundCore._stMicrophoneConfigSourceInfo storeSourceInfo = new CTSoundCore._stMicrophoneConfigSourceInfo();
                    storeSourceInfo = (CTSoundCore._stMicrophoneConfigSourceInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stMicrophoneConfigSourceInfo));
                    Util.PrintDebug("Enum Microphone Config Source: " + i.ToString() + ": " + storeSourceInfo.source);
                    AMicrophoneConfigSrcList.Add(storeSourceInfo);
                }
                else
                {
                    break;
                }
                enumData.index += 1;
                i += 1;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return (AMicrophoneConfigSrcList.Count > 0);
        }

        /// <summary>
        /// One-shot query: it writes the source ID, lets the device fill in the type field, and
        /// returns that field as a bitmask. ATypeBitmask is written only on success.
        /// </summary>
        public bool GetMicrophoneConfigTypeBitmask(MalcolmControlID AID, CTSoundCore._etMicrophoneConfigSource ASourceID, ref uint ATypeBitmask)
        {
            if (!bIsInitialized) 
                return false;

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._stMicrophoneConfigTypeInfo enumData = new CTSoundCore._stMicrophoneConfigTypeInfo();
            // The source is the only field set in the request; the reply fills in type.
            enumData.source = ASourceID;
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(enumData));
            ParamData.paramSize = (uint)Marshal.SizeOf(enumData);
            
            Marshal.StructureToPtr(enumData, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                CTSoundCore._stMicrophoneConfigTypeInfo storeTypeInfo = new CTSoundCore._stMicrophoneConfigTypeInfo();
                storeTypeInfo = (CTSoundCore._stMicrophoneConfigTypeInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(CTSoundCore._stMicrophoneConfigTypeInfo));
                // The bitmask is returned raw, and decoding its bits is left to the caller.
                ATypeBitmask = storeTypeInfo.type;
                Util.PrintDebug("Enum Microphone Config Type Bitmask: " + storeTypeInfo.source + " / " + storeTypeInfo.type);
                bResult = true;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// The caller's struct is marshaled in as the request and replaced by the device's reply on
        /// success. On failure it keeps its input values.
        /// </summary>
        public bool GetBatteryInfo(MalcolmControlID AID, ref stBatteryInfo ABatteryInfo)
        {
            if (!bIsInitialized) 
                return false;

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            // The buffer is sized from the caller's struct type.
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(ABatteryInfo));
            ParamData.paramSize = (uint)Marshal.SizeOf(ABatteryInfo);
            
            Marshal.StructureToPtr(ABatteryInfo, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                ABatteryInfo = (stBatteryInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(stBatteryInfo));
                Util.PrintDebug("Battery Info: Max Level " + ABatteryInfo.MaxLevel + " / Min Level " + ABatteryInfo.MinLevel  + " / Step Size " + ABatteryInfo.StepSize);
                bResult = true;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Sends the caller's struct as the request and, on success, copies back only ProfileEfx
        /// and bIsValid from the reply.
        /// </summary>
        public bool GetProfileEfxParamData(MalcolmControlID AID, ref stProfileEfxParamData AProfileData)
        {
            if (!bIsInitialized)
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileData));
            ParamData.paramSize = (uint)Marshal.SizeOf(AProfileData);

            Marshal.StructureToPtr(AProfileData, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                stProfileEfxParamData StoreProfileData = new stProfileEfxParamData();
                StoreProfileData = (stProfileEfxParamData)Marshal.PtrToStructure(ParamData.paramData, typeof(stProfileEfxParamData));
                Util.PrintDebug("Profile Efx: " + StoreProfileData.ProfileEfx.ToString() + " Valid: " + StoreProfileData.bIsValid.ToString());
                // Only these two fields are taken from the reply; the caller's other fields stay
                // as they were sent.
                AProfileData.ProfileEfx = StoreProfileData.ProfileEfx;
                AProfileData.bIsValid = StoreProfileData.bIsValid;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// IsAutoSave is cleared in the caller's struct before it is sent. The request therefore
        /// always carries false there, and the caller sees false if the read fails.
        /// </summary>
        public bool GetProfileInfo(MalcolmControlID AID, ref stProfileInfo AProfileInfo)
        {
            if (!bIsInitialized) 
                return false;
            
            bool bResult = false;
            AProfileInfo.IsAutoSave = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileInfo));
            ParamData.paramSize = (uint)Marshal.SizeOf(AProfileInfo);

            Marshal.StructureToPtr(AProfileInfo, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                // The whole struct is replaced, including IsAutoSave as the device reports it.
                AProfileInfo = (stProfileInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(stProfileInfo));
                Util.PrintDebug("Profile Info: Index " + AProfileInfo.ProfileIndex.ToString() + " / MainID " + AProfileInfo.ProfileMainID.ToString() + " / SubID " + AProfileInfo.ProfileSubID.ToString() + " / IsDefault " + AProfileInfo.IsDefault.ToString() + " / IsCustomizable " + AProfileInfo.IsCustomizable.ToString() + " / IsAutoSave " + AProfileInfo.IsAutoSave.ToString());
                bResult = true;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Reads the active profile index and its dirty flag into the caller's struct. On failure
        /// the struct keeps what was sent.
        /// </summary>
        public bool GetActiveProfile(MalcolmControlID AID, ref stActiveProfile AActiveProfile)
        {
            if (!bIsInitialized) 
                return false;

            bool bResult = false;
            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AActiveProfile));
            ParamData.paramSize = (uint)Marshal.SizeOf(AActiveProfile);

            Marshal.StructureToPtr(AActiveProfile, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                AActiveProfile = (stActiveProfile)Marshal.PtrToStructure(ParamData.paramData, typeof(stActiveProfile));
                Util.PrintDebug("Profile Active Index: " + AActiveProfile.ProfileIndex.ToString() + " / IsDirty " + AActiveProfile.IsDirty.ToString());
                bResult = true;
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return bResult;
        }

        /// <summary>
        /// Asks for the effects of one profile. The request carries ProfileIndex, and the reply
        /// holds a count and a pointer to an array of stEffectsParamDetail that the device side
        /// allocated.
        /// </summary>
        public bool GetProfileEffectList(MalcolmControlID AID, uint AProfileIndex, List<stEffectsParamDetail> AEffectParamList)
        {
            AEffectParamList.Clear();
            
            if (!bIsInitialized) 
                return false;

            stProfileEffectsDetail ProfileDetail = new stProfileEffectsDetail();
            // The index is the only request input.
            ProfileDetail.ProfileIndex = AProfileIndex;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(ProfileDetail));
            ParamData.paramSize = (uint)Marshal.SizeOf(ProfileDetail);
            
            Marshal.StructureToPtr(ProfileDetail, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                ProfileDetail = (stProfileEffectsDetail)Marshal.PtrToStructure(ParamData.paramData, typeof(stProfileEffectsDetail));
                // The count from the reply bounds the walk. A count of 0 copies nothing, but the
                // pointer is still released below.
                uint NumEffects = ProfileDetail.NumEffectsParam;
                Util.PrintDebug("Profile Detail: Num Effects " + ProfileDetail.NumEffectsParam.ToString());
                // pEffectsParam is a moving cursor, while EffectsParamDetail keeps the start of
                // the array for the release.
                IntPtr pEffectsParam = ProfileDetail.EffectsParamDetail;
                // Walks the array by byte offset. If each entry were 24 bytes, three entries would
                // be read at offsets 0, 24 and 48 from the start pointer.
                for (int i = 0; i < (long)NumEffects; i++)
                {
                    stEffectsParamDetail effectParam = new stEffectsParamDetail();
                    effectParam = (stEffectsParamDetail)Marshal.PtrToStructure(pEffectsParam, typeof(stEffectsParamDetail));
                    Util.PrintDebug("Profile Detail: Effects " + i.ToString() + " / ID " + effectParam.ProfileEffectID.ToString("X") + " / ParamID " + effectParam.ProfileEffectParamID.ToString("X") + " / Value " + Util.ConvertToStringX(effectParam.ParamValue) + " / Type " + effectParam.ParamType.ToString());
                    AEffectParamList.Add(effectParam);
                    pEffectsParam = (IntPtr)((long)pEffectsParam + Marshal.SizeOf(effectParam));
                }
                // After it is returned, the array is released here with the COM task allocator
                // once every entry is copied into AEffectParamList. The release uses the original
                // start pointer, not the advanced cursor.
                CoTaskMemFree(ProfileDetail.EffectsParamDetail);
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }


        /// <summary>
        /// Reads a profile name for the index in the caller's struct. On a failed read the struct
        /// keeps what was sent.
        /// </summary>
        public bool GetProfileName(MalcolmControlID AID, ref stProfileName AProfileName)
        {
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileName));
            ParamData.paramSize = (uint)Marshal.SizeOf(AProfileName);

            Marshal.StructureToPtr(AProfileName, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                AProfileName = (stProfileName)Marshal.PtrToStructure(ParamData.paramData, typeof(stProfileName));
                Util.PrintDebug("Profile Name: Index " + AProfileName.index.ToString() + " / Name " + AProfileName.ProfileName.ToString());
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Same request-and-reply pattern, reading a profile's avatar ID into the caller's struct.
        /// </summary>
        public bool GetProfileAvatarID(MalcolmControlID AID, ref stProfileAvatarID AProfileAvatarID)
        {
            if (!bIsInitialized) 
                return false;

            CTSoundCore._stParam AParamID = NewParamID(AID);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(AProfileAvatarID));
            ParamData.paramSize = (uint)Marshal.SizeOf(AProfileAvatarID);

            Marshal.StructureToPtr(AProfileAvatarID, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                AProfileAvatarID = (stProfileAvatarID)Marshal.PtrToStructure(ParamData.paramData, typeof(stProfileAvatarID));
                Util.PrintDebug("Profile Avatar: Index " + AProfileAvatarID.index.ToString() + " / ID " + AProfileAvatarID.AvatarID.ToString());
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Splits a packed 32-bit jack configuration into PinConfig fields: bits 0-3 sequence, 4-7
        /// association, 8-11 misc, 12-15 color, 16-19 connection type, 20-23 default device, 24-27
        /// first location part, 28-29 second location part, and 30-31 connectivity. For 0x01014010
        /// that gives sequence 0, association 1, misc 0, color 4, connection type 1, default device
        /// 0, location parts 1 and 0, and connectivity 0.
        /// </summary>
        private void GetJackPinConfig(uint AJackConfig, ref PinConfig APinConfig)
        {
            uint temp = AJackConfig & 0x0F;
            try {APinConfig.Sequence = (PinSequence)temp;} catch { APinConfig.Sequence = PinSequence.HP; }
            temp = (AJackConfig >> 4) & 0x0F;
            try { APinConfig.DefAssociation = (PinAssociation)temp; } catch { APinConfig.DefAssociation = PinAssociation.Group; }
            // Misc is kept as a raw nibble with no enum.
            APinConfig.Misc = (AJackConfig >> 8) & 0x0F;
            temp = (AJackConfig >> 12) & 0x0F;
            APinConfig.Color = (PinColor)temp;
            temp = (AJackConfig >> 16) & 0x0F;
            APinConfig.ConnType = (PinConnType)temp;
            temp = (AJackConfig >> 20) & 0x0F;
            APinConfig.DefDevice = (PinDefaultDevice)temp;
            temp = (AJackConfig >> 24) & 0x0F;
            try { APinConfig.Location1 = (PinLocation03)temp; } catch { APinConfig.Location1 = PinLocation03.Front; }
            // The top four bits split into two 2-bit fields, unlike the 4-bit fields below bit 28.
            temp = (AJackConfig >> 28) & 0x03;
            APinConfig.Location2 = (PinLocation45)temp;
            temp = (AJackConfig >> 30) & 0x03;
            APinConfig.Connectivity = (PinConnectivity)temp;
        }

        /// <summary>
        /// The order is the low four bits of the extended config, so 0x00010103 gives 3.
        /// </summary>
        private int GetJackPinConfigExOrder(uint APinConfigEx)
        {
            return (int)(APinConfigEx & 0x0F);
        }

        /// <summary>
        /// Bits 8-11 select what the upper bits mean: 0 is combo-jack info, 1 is duplicate location
        /// and 2 is multi-jack link. In 0x00010103 that nibble is 1, so the value carries
        /// duplicate-location info.
        /// </summary>
        private JackConfigExInfoType GetJackPinConfigExInfoType(uint APinConfigEx)
        {
            switch ((int)((APinConfigEx >> 8) & 0x0F))
            {
                case 0x00:
                    return JackConfigExInfoType.configExHPComboJackInfo;
                case 0x01:
                    return JackConfigExInfoType.configExDuplicateJackLocationInfo;
                case 0x02:
                    return JackConfigExInfoType.configExMultiJackLinkInfo;
                default:
                    // Values 3 to 15 fall back to combo-jack info.
                    return JackConfigExInfoType.configExHPComboJackInfo;
            }
        }

        /// <summary>
        /// Bits 12-15 are read only for combo-jack info; every other info type gives 0.
        /// </summary>
        private int GetJackPinConfigExCustomJack(uint APinConfigEx)
        {
            if (GetJackPinConfigExInfoType(APinConfigEx) == JackConfigExInfoType.configExHPComboJackInfo)
                return (int)((APinConfigEx >> 12) & 0x0F);
            else
                return 0x00;   // Default HP
        }  
              
        /// <summary>
        /// Bits 16-19 hold the duplicate location only for duplicate-location info. For 0x00010103
        /// that is 1, while the custom-jack reading of the same value is 0.
        /// </summary>
        private int GetJackPinConfigExDuplicateLocation(uint APinConfigEx)
        {
            if (GetJackPinConfigExInfoType(APinConfigEx) == JackConfigExInfoType.configExDuplicateJackLocationInfo)
                return (int)((APinConfigEx >> 16) & 0x0F);
            else
                return 0x00;   // Default No Duplicate Location
        }
        
        /// <summary>
        /// Builds a JackStatus for each jack flagged in the upper half of the jack status word. The
        /// upper 16 bits mark which jacks to report and the lower 16 bits mark which are connected:
        /// for 0x00050001 jacks 0 and 2 are queried, jack 0 reads as connected and jack 2 does not.
        /// Jacks whose info read fails are left out. Returns false only when not initialized or
        /// when the status read fails.
        /// </summary>
        public bool GetJackInfoList(List<JackStatus> AJackInfoList)
        {
            AJackInfoList.Clear();
            if (!bIsInitialized) return false;

            uint Value;
            // Without a successful status read nothing is allocated and the method returns false.
            if (GetParamInt(MalcolmControlID.JackStatus, out Value))
            {
                // The upper half as a plain mask; bit i here pairs with bit i of the lower half of
                // Value.
                uint Updated = Value >> 16;
                CTSoundCore._stParam AParamID = NewParamID(MalcolmControlID.JackInfo);
                stJackInfo JackInfo = new stJackInfo();
                CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
                ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(JackInfo));
                ParamData.paramSize = (uint)Marshal.SizeOf(JackInfo);
                // One pass per bit, up to 16 jacks. The same buffer is reused throughout and freed
                // once after the loop.
                for (int i = 0; i < 16; i++)
                {
                    int UpdatedMask = 1 << i;
                    // Tests bit i of the upper-half mask; a clear bit skips that jack entirely.
                    if ((Updated & UpdatedMask) == UpdatedMask)
                    {
                        // The request names the jack by its one-bit mask, so jack 2 is sent as 4.
                        JackInfo.jack = (uint)UpdatedMask;
                        Marshal.StructureToPtr(JackInfo, ParamData.paramData, false);
                        // A failed info read drops that jack without stopping the loop.
                        if (GetParamValueEx(AParamID, ref ParamData))
                        { 
                            stJackInfo JackInfoRet = new stJackInfo();
                            JackInfoRet = (stJackInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(stJackInfo));
                            JackStatus jackConfig = new JackStatus();
                            // JackID is the bit position, from 0 to 15.
                            jackConfig.JackID = i;
                        
                            // The matching low bit tells whether the jack is connected
                            jackConfig.Connected = ((Value & UpdatedMask) == UpdatedMask);

                            // Association Info
                            jackConfig.ConfigExOrder = GetJackPinConfigExOrder(JackInfoRet.jackConfigEx);
                            jackConfig.ConfigExCustomJack = GetJackPinConfigExCustomJack(JackInfoRet.jackConfigEx);
                            jackConfig.ConfigExDupLocation = GetJackPinConfigExDuplicateLocation(JackInfoRet.jackConfigEx);

                            // Config
                            jackConfig.Config = new PinConfig();
                            // Decoded into the PinConfig held by the new JackStatus, because
                            // GetJackPinConfig writes its fields through ref.
                            GetJackPinConfig(JackInfoRet.jackConfig, ref jackConfig.Config);

                            Util.PrintDebug("Jack Config: ");
                            Util.PrintDebug("Jack ID: " + jackConfig.JackID);
                            Util.PrintDebug("Jack Connected: " + jackConfig.Connected);
                            Util.PrintDebug("Jack Pin Config Ex: " + JackInfoRet.jackConfigEx.ToString("X") + " / Order: " + jackConfig.ConfigExOrder.ToString("X") + " / Custom: " + jackConfig.ConfigExCustomJack.ToString("X") + " / Dup Loc: " + jackConfig.ConfigExDupLocation.ToString("X"));
                            Util.PrintDebug("Jack Pin Config: " + JackInfoRet.jackConfig.ToString("X"));
                            Util.PrintDebug("Jack Pin Config: " + jackConfig.Config.Color + "/" + jackConfig.Config.Connectivity + "/" + jackConfig.Config.ConnType + "/" + jackConfig.Config.DefAssociation + "/" + jackConfig.Config.DefDevice + "/" + jackConfig.Config.Location1 + "/" + jackConfig.Config.Location2 + "/" + jackConfig.Config.Misc + "/" + jackConfig.Config.Sequence);

                            AJackInfoList.Add(jackConfig);
                        }
                    }
                }

                // Freed only on this path, which is the only one that allocated.
                Marshal.FreeHGlobal(ParamData.paramData);
                return true;
                
            }
            return false;
        }

        /// <summary>
        /// Fetches the Bluetooth VID, PID and broadcast name into the caller's struct. On a failed
        /// read the struct keeps its input values. CheckBluetoothConnectedToCorrectDevice relies on
        /// it to compare VID and PID.
        /// </summary>
        public bool GetBluetoothDeviceInfo(ref stBluetoothDeviceInfo ABluetoothDeviceInfo)
        {
            if (!bIsInitialized) 
                return false;

            // Mapped through NewParamID, so the query uses CurrentContext. For this reason
            // LoadFeatureSet assigns CurrentContext before it runs the Bluetooth check.
            CTSoundCore._stParam AParamID = NewParamID(MalcolmControlID.AdvBluetoothDeviceInfo);
            CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
            ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(ABluetoothDeviceInfo));
            ParamData.paramSize = (uint)Marshal.SizeOf(ABluetoothDeviceInfo);

            // The caller's struct is sent as the request.
            Marshal.StructureToPtr(ABluetoothDeviceInfo, ParamData.paramData, false);
            if (GetParamValueEx(AParamID, ref ParamData))
            {
                ABluetoothDeviceInfo = (stBluetoothDeviceInfo)Marshal.PtrToStructure(ParamData.paramData, typeof(stBluetoothDeviceInfo));
                Util.PrintDebug("BluetoothDeviceInfo: VID " + ABluetoothDeviceInfo.VendorID.ToString("X") + "/ PID " + ABluetoothDeviceInfo.ProductID.ToString("X") + " / BroadcastName " + ABluetoothDeviceInfo.BluetoothBroadcastName.ToString());
            }

            Marshal.FreeHGlobal(ParamData.paramData);
            return true;
        }

        /// <summary>
        /// Sends several single commands in one write. The list is copied field by field into an
        /// array and laid out back to back in one unmanaged block. A header holding the count and
        /// that block's address is then marshaled into the parameter buffer. Both blocks are freed
        /// after the call, and an empty list returns false without touching the device.
        /// </summary>
        public bool SetMiscellaneousMultipleCommand(ref List<stMiscellaneousSingleCommand> miscellaneousCommandList)
        {
            if (!bIsInitialized)
                return false;

            bool bResult = false;
            int Count = miscellaneousCommandList.Count;

            if (Count > 0)
            {
                // Only paramType, paramSrcID and flValue are carried over; any other fields of the
                // caller's entries are sent as defaults.
                stMiscellaneousSingleCommand[] miscellaneousCommandList_Native = new stMiscellaneousSingleCommand[Count];
                for (int i = 0; i < Count; i++)
                {
                    miscellaneousCommandList_Native[i] = new stMiscellaneousSingleCommand();
                    miscellaneousCommandList_Native[i].paramType = miscellaneousCommandList[i].paramType;
                    miscellaneousCommandList_Native[i].paramSrcID = miscellaneousCommandList[i].paramSrcID;
                    miscellaneousCommandList_Native[i].flValue = miscellaneousCommandList[i].flValue;
                }

                stMiscellaneousMultipleCommands miscellaneousCommands = new stMiscellaneousMultipleCommands();
                // The count tells the callee how many entries follow at the array address.
                miscellaneousCommands.dwCount = (uint)Count;
                // One allocation covers all entries; with 3 entries of 12 bytes it would be 36
                // bytes.
                miscellaneousCommands.ptMiscellaneousSingleCommandArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(stMiscellaneousSingleCommand)) * Count);
                // A separate cursor keeps the array start intact in the header, for both the send
                // and the free.
                IntPtr miscellaneousCommandList_NativePtr = miscellaneousCommands.ptMiscellaneousSingleCommandArray;

                for (int i = 0; i < Count; i++)
                {
                    Marshal.StructureToPtr(miscellaneousCommandList_Native[i], miscellaneousCommandList_NativePtr, false);
                    // Advances by each entry's marshaled size, so in the 3-entry example the
                    // entries land at offsets 0, 12 and 24.
                    miscellaneousCommandList_NativePtr = (IntPtr)((long)miscellaneousCommandList_NativePtr + Marshal.SizeOf(miscellaneousCommandList_Native[i]));
                }

                // Built directly instead of through NewParamID. The feature and parameter match
                // the AdvMiscellaneousMultipleCommands mapping, and the context is the current
                // one.
                CTSoundCore._stParam AParamID = new CTSoundCore._stParam();
                AParamID.contextId = CurrentContext;
                AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS;
                AParamID.paramId.paramIdMiscellaneous = CTSoundCore._etParamMiscellaneous.ETPARAM_MISCELLANEOUS_MULTIPLE_COMMANDS;

                CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
                // The header is marshaled after its pointer field is set, so the buffer carries
                // the array address.
                ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(miscellaneousCommands));
                Marshal.StructureToPtr(miscellaneousCommands, ParamData.paramData, false);
                ParamData.paramSize = (uint)Marshal.SizeOf(miscellaneousCommands);

                bResult = SetParamValueEx(AParamID, ref ParamData);
                Marshal.FreeHGlobal(ParamData.paramData);
                // The command array is freed after the header buffer, once the call has returned.
                if (miscellaneousCommands.ptMiscellaneousSingleCommandArray != IntPtr.Zero)
                    Marshal.FreeHGlobal(miscellaneousCommands.ptMiscellaneousSingleCommandArray);
            }

            return bResult;
        }

        /// <summary>
        /// Maps a MalcolmControlID to a _stParam. The hundreds part of the ID value picks a group
        /// mapper: an ID of 205 goes to group 2, and one of 10150 goes to group 101. IDs whose
        /// group or member has no mapping get ETFEATURE_INVALID and a debug line, and later lookups
        /// for them fail. An ID built before a context change keeps the old context.
        /// </summary>
        internal CTSoundCore._stParam NewParamID(MalcolmControlID AID)
        {
            // A fresh struct, so any member the mapper does not set stays zero.
            CTSoundCore._stParam AParamID = new CTSoundCore._stParam();
            // Every ID gets the context that is current when it is built.
            AParamID.contextId = CurrentContext;
            switch ((int)AID / 100)
            {
                case 1:
                    AssignParamIDTHXTruStudio(ref AParamID, AID);
                    break;
                case 2:
                    AssignParamIDSpkHP(ref AParamID, AID);
                    break;
                case 3:
                    AssignParamIDSpkCalibrator(ref AParamID, AID);
                    break;
                case 4:
                    AssignParamIDMixer(ref AParamID, AID);
                    break;
                // The three-digit groups sit between the single-digit ones in the switch; their
                // order does not affect which case matches.
                case 101:
                    AssignParamIDMicLineIn(ref AParamID, AID);
                    break;
                case 102:
                    AssignParamIDMicLineIn2(ref AParamID, AID);
                    break;
                case 103:
                    AssignParamIDMicReverb(ref AParamID, AID);
                    break;
                case 5:
                    AssignParamIDEqualizer(ref AParamID, AID);
                    break;
                case 6:
                    AssignParamIDKaraoke(ref AParamID, AID);
                    break;
                case 7:
                    AssignParamIDCinematic(ref AParamID, AID);
                    break;
                case 8:
                    AssignParamIDJackSetup(ref AParamID, AID);
                    break;
                case 9:
                    AssignParamIDAdvance(ref AParamID, AID);
                    break;                    
                case 11:
                    AssignParamIDEAXReverb(ref AParamID, AID);
                    break;
                case 12:
                    AssignParamIDScoutMode(ref AParamID, AID);
                    break;
                case 13:
                    AssignParamIDHWProfile(ref AParamID, AID);
                    break;

                case 14:
                    AssignParamIDDeviceControlPermission(ref AParamID, AID);
                    break;
                case 15:
                    AssignParamIDXena2Control(ref AParamID, AID);
                    break;
                case 16:
                    AssignParamIDBattery(ref AParamID, AID);
                    break;
                case 17:
                    AssignParamIDDeviceFeature(ref AParamID, AID);
                    break;
                // Group 18 is handled inline and maps every ID in it to the white-noise wave test,
                // whatever its exact value.
                case 18:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_WAVETEST;
                    AParamID.paramId.paramIdWaveTest = CTSoundCore._etParamWaveTest.ETPARAM_WAVETEST_WHITENOISE;
                    break;
                // Unknown groups fall here.
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
            return AParamID;
        }

        /// <summary>
        /// Group 1: the master effects switch and the per-effect enable and level pairs. Each
        /// Enable and Value ID shares one feature and differs only in the parameter. The WaveTest
        /// case maps to the same feature and parameter as group 18.
        /// </summary>
        void AssignParamIDTHXTruStudio(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.THXMasterOnOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_EFX_MASTER_CONTROL;
                    AParamID.paramId.paramIdEfxMasterControl = CTSoundCore._etParamEfxMasterControl.ETPARAM_EFX_ON_OFF;
                    break;
                case MalcolmControlID.THXSurroundEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_3DENGINE;
                    AParamID.paramId.paramIdCMSS3D = CTSoundCore._etParamCMSS3D.ETPARAM_3DENGINE_ENABLE;
                    break;
                case MalcolmControlID.THXSurroundValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_3DENGINE;
                    AParamID.paramId.paramIdCMSS3D = CTSoundCore._etParamCMSS3D.ETPARAM_3DENGINE_VALUE;
                    break;
                case MalcolmControlID.THXSimpleSurroundEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SIMPLESURROUND;
                    AParamID.paramId.paramIdSimpleSurround = CTSoundCore._etParamSimpleSurround.ETPARAM_SIMPLESURROUND_ENABLE;
                    break;
                case MalcolmControlID.THXSimpleSurroundValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SIMPLESURROUND;
                    AParamID.paramId.paramIdSimpleSurround = CTSoundCore._etParamSimpleSurround.ETPARAM_SIMPLESURROUND_VALUE;
                    break;
                // The active surround type lives in a separate SURROUND_TYPE feature, not with the
                // 3D engine parameters above.
                case MalcolmControlID.THXSurroundActiveType:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_SURROUND_TYPE;
                    AParamID.paramId.paramIdSurroundType = CTSoundCore._etParamSurroundType.ETPARAM_SURROUND_TYPE_ACTIVE;
                    break;
                case MalcolmControlID.THXCrystalEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_CRYSTALIZER;
                    AParamID.paramId.paramIdCrystalizer = CTSoundCore._etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE;
                    break;
                case MalcolmControlID.THXCrystalValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_CRYSTALIZER;
                    AParamID.paramId.paramIdCrystalizer = CTSoundCore._etParamCrystalizer.ETPARAM_CRYSTALIZER_VALUE;
                    break;
                case MalcolmControlID.THXBassEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSENHANCEMENT;
                    AParamID.paramId.paramIdXBass = CTSoundCore._etParamXBass.ETPARAM_XBASS_ENABLE;
                    break;
                case MalcolmControlID.THXBassValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSENHANCEMENT;
                    AParamID.paramId.paramIdXBass = CTSoundCore._etParamXBass.ETPARAM_XBASS_VALUE;
                    break;
                case MalcolmControlID.THXBassFreqValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSENHANCEMENT;
                    AParamID.paramId.paramIdXBass = CTSoundCore._etParamXBass.ETPARAM_XBASS_FREQUENCY;
                    break;
                case MalcolmControlID.THXDlgPlusEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DIALOGPLUS;
                    AParamID.paramId.paramIdDialogPlus = CTSoundCore._etParamDialogPlus.ETPARAM_DIALOGPLUS_ENABLE;
                    break;
                case MalcolmControlID.THXDlgPlusValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DIALOGPLUS;
                    AParamID.paramId.paramIdDialogPlus = CTSoundCore._etParamDialogPlus.ETPARAM_DIALOGPLUS_VALUE;
                    break;
                case MalcolmControlID.THXSmrtVolEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SMARTVOLUME;
                    AParamID.paramId.paramIdSmartVolume = CTSoundCore._etParamSmartVolume.ETPARAM_SMARTVOLUME_ENABLE;
                    break;
                case MalcolmControlID.THXSmrtVolValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SMARTVOLUME;
                    AParamID.paramId.paramIdSmartVolume = CTSoundCore._etParamSmartVolume.ETPARAM_SMARTVOLUME_VALUE;
                    break;
                case MalcolmControlID.THXSmrtVolMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SMARTVOLUME;
                    AParamID.paramId.paramIdSmartVolume = CTSoundCore._etParamSmartVolume.ETPARAM_SMARTVOLUME_MODE;
                    break;
                // Speaker EQ here is the SE parameter; the preset enumeration and selection IDs
                // are in group 2.
                case MalcolmControlID.THXSpeakerEQ:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT;
                    AParamID.paramId.paramIdSpeakerEnhancement = CTSoundCore._etParamSpeakerEnhancement.ETPARAM_SPKHP_SE;
                    break;
                case MalcolmControlID.WaveTest:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_WAVETEST;
                    AParamID.paramId.paramIdWaveTest = CTSoundCore._etParamWaveTest.ETPARAM_WAVETEST_WHITENOISE;
                    break;
                // Any group-1 ID without a case lands here, and every mapper below ends with the
                // same invalid pattern.
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 2: speaker and headphone processing, bass management, speaker EQ presets and
        /// multiplex outputs.
        /// </summary>
        void AssignParamIDSpkHP(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.SpkSwfMgtEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSMANAGEMENT;
                    AParamID.paramId.paramIdBassManagement = CTSoundCore._etParamBassManagement.ETPARAM_BASSMGR_ENABLE;
                    break;
                case MalcolmControlID.SpkSwfMgtFreqValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSMANAGEMENT;
                    AParamID.paramId.paramIdBassManagement = CTSoundCore._etParamBassManagement.ETPARAM_BASSMGR_CROSSOVER_FREQUENCY;
                    break;
                case MalcolmControlID.SpkSwfBoostEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_BASSMANAGEMENT;
                    AParamID.paramId.paramIdBassManagement = CTSoundCore._etParamBassManagement.ETPARAM_BASSMGR_SUB_WOOFER_BOOST;
                    break;
                // SpkConfig maps to the virtual-speaker parameter, while SpkPhysicalSpkConfig
                // below maps to the physical one.
                case MalcolmControlID.SpkConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_VIRTUALSPEAKER;
                    break;
                case MalcolmControlID.SpkPhysicalSpkConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER;
                    break;
                case MalcolmControlID.SpkSizeSpkConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKERMASK;
                    break;
                case MalcolmControlID.SpkEnumSpkConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_RETURN_SPEAKERMASK;
                    break;
                // The enumeration ID that the private GetMultiplexOutputsList reads through the Ex
                // path. SpkMultiplexOutput below is the selected output.
                case MalcolmControlID.SpkEnumMultiplexOutputs:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_OUTPUTS;
                    break;
                case MalcolmControlID.SpkMultiplexOutput:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_MULTIPLEX_OUTPUT;
                    break;
                case MalcolmControlID.SpkHpLoadSettings:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_HEADPHONE_LOAD_SETTINGS;
                    break;
                case MalcolmControlID.SpkRetainHpLoadSettings:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_RETAIN_HP_LOAD_SETTINGS;
                    break;
                // The enumeration and selection pair used by GetSpeakerEQList, GetCurrentSpeakerEQ
                // and SetCurrentSpeakerEQ.
                case MalcolmControlID.SpkEnumSpeakerEQ:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT;
                    AParamID.paramId.paramIdSpeakerEnhancement = CTSoundCore._etParamSpeakerEnhancement.ETPARAM_SPKHP_ENUM_SEPRESET;
                    break;
                case MalcolmControlID.SpkEQ:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT;
                    AParamID.paramId.paramIdSpeakerEnhancement = CTSoundCore._etParamSpeakerEnhancement.ETPARAM_SPKHP_SEPRESET;
                    break;
                case MalcolmControlID.SpkDirectMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_7_1_SPEAKER_DIRECT;
                    break;
                case MalcolmControlID.SpkStereoDirectMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_STEREO_SPEAKER_DIRECT_MODE;
                    break;
                case MalcolmControlID.SpkSPDIFInPassThrough:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPDIF_IN_PASSTHROUGH;
                    break;
                case MalcolmControlID.SpkSPDIFOutPassThrough:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPDIF_OUT_PASSTHROUGH;
                    break;
                case MalcolmControlID.SpkHighPowerAmplifier:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_HP_THROUGH_AMPLIFIER;
                    break;
                case MalcolmControlID.SpkCurrentSpeakerModel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_ID;
                    break;
                case MalcolmControlID.SpkEnumSpeakerModelInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_INFO;
                    break;
                case MalcolmControlID.SpkSpeakerModelInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_INFO;
                    break;
                case MalcolmControlID.SpkCurrentSpeakerModelSpeakerPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_SPEAKER_PRESET;
                    break;
                case MalcolmControlID.SpkEnumSpeakerModelSpeakerPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_SPEAKER_PRESET;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 3: per-channel calibration. Level, Invert and Delay sets cover the same eight
        /// channels, and master volume, mute and maximum speaker distance complete the group, all
        /// in one feature.
        /// </summary>
        void AssignParamIDSpkCalibrator(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.SpkCalibratorCenterEQ:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_CENTER_EQ;
                    break;
                case MalcolmControlID.SpkCalibratorFrontLeftLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorFrontRightLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorFrontCenterLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorLFELevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_LFE_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorRearLeftLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorRearRightLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundLeftLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundRightLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_LEVEL;
                    break;
                case MalcolmControlID.SpkCalibratorFrontLeftInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorFrontRightInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorFrontCenterInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorLFEInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_LFE_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorRearLeftInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorRearRightInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundLeftInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundRightInvert:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_INVERT;
                    break;
                case MalcolmControlID.SpkCalibratorFrontLeftDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorFrontRightDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorFrontCenterDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorLFEDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_LFE_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorRearLeftDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorRearRightDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundLeftDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorSurroundRightDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_DELAY;
                    break;
                case MalcolmControlID.SpkCalibratorMasterVolume:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MASTER_VOLUME;
                    break;
                case MalcolmControlID.SpkCalibratorMute:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MUTE;
                    break;
                case MalcolmControlID.SpkCalibratorMaxSpeakerDistance:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR;
                    AParamID.paramId.paramIdSpeakerCalibrator = CTSoundCore._etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MAX_SPEAKER_DISTANCE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 4: multiplex inputs, direct-monitor sources and levels, and the associated-device
        /// enumeration.
        /// </summary>
        void AssignParamIDMixer(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.MixerEnumMultiplexInputs:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_INPUT;
                    break;
                case MalcolmControlID.MixerMultiplexInput:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_MULTIPLEX_INPUT;
                    break;
                // The enumeration read by GetDirectMonitorInputSourceList; the enable and level
                // IDs after it are simple values.
                case MalcolmControlID.MixerEnumDirectMonitorSource:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_ENUM_SOURCE;
                    break;
                case MalcolmControlID.MixerDirectMonitorLineIn1Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_LINEIN1_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorLineIn2Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_LINEIN2_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorMic1Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC1_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorMic2Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC2_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorFPMic1Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_FPMIC1_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorFPAux1Enable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_FPAUX1_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorMasterMicEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MASTERMIC_ENABLE;
                    break;
                case MalcolmControlID.MixerDirectMonitorMic1Level:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC1_LEVEL;
                    break;
                case MalcolmControlID.MixerDirectMonitorMic2Level:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTMONITOR_CONTROL;
                    AParamID.paramId.paramIdDirectMonitorControl = CTSoundCore._etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC2_LEVEL;
                    break;
                // The enumeration read by GetAssociatedDeviceList.
                case MalcolmControlID.MixerEnumAssociatedDeviceData:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_ENUM_ASSOCIATED_DEVICE;
                    break; 
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 101: first microphone and line-in processing. It holds enable, active, enumerate,
        /// save and remove preset IDs for voice effects, mic EQ and reverb, along with microphone
        /// configuration and VIP source selection.
        /// </summary>
        void AssignParamIDMicLineIn(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.MicMasterOnOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_EFX_MASTER_CONTROL;
                    AParamID.paramId.paramIdEfxMasterControl = CTSoundCore._etParamEfxMasterControl.ETPARAM_EFX_MIC_ON_OFF;
                    break;
                case MalcolmControlID.MicVoiceFXEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENABLE;
                    break;
                case MalcolmControlID.MicVoiceFXActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.MicVoiceFXEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENUM_PRESET;
                    break;
                case MalcolmControlID.MicVoiceFXSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_SAVE_PRESET;
                    break;
                case MalcolmControlID.MicVoiceFXRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_REMOVE_PRESET;
                    break;
                case MalcolmControlID.MicSmrtVolEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = CTSoundCore._etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_ENABLE;
                    break;
                case MalcolmControlID.MicSmrtVolValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = CTSoundCore._etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_VALUE;
                    break;
                case MalcolmControlID.MicEQEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENABLE;
                    break;
                case MalcolmControlID.MicEQActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.MicEQEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENUM_PRESET;
                    break;
                case MalcolmControlID.MicEQSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_SAVE_PRESET;
                    break;
                case MalcolmControlID.MicEQRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_REMOVE_PRESET;
                    break;
                case MalcolmControlID.MicEQPreampGain:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_PREAMP_GAIN;
                    break;
                case MalcolmControlID.MicEQBand1:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND1;
                    break;
                case MalcolmControlID.MicEQBand2:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND2;
                    break;
                case MalcolmControlID.MicEQBand3:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND3;
                    break;
                case MalcolmControlID.MicEQBand4:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND4;
                    break;
                case MalcolmControlID.MicEQBand5:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND5;
                    break;
                case MalcolmControlID.MicEQBand6:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND6;
                    break;
                case MalcolmControlID.MicEQBand7:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND7;
                    break;
                case MalcolmControlID.MicEQBand8:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND8;
                    break;
                case MalcolmControlID.MicNoiseEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION;
                    AParamID.paramId.paramIdVIP_NoiseReduction = CTSoundCore._etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE;
                    break;
                case MalcolmControlID.MicNoiseLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION;
                    AParamID.paramId.paramIdVIP_NoiseReduction = CTSoundCore._etParamVIP_NoiseReduction.ETPARAM_VIP_NR_LEVEL;
                    break;
                case MalcolmControlID.MicEchoEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_AEC;
                    AParamID.paramId.paramIdVIP_AEC = CTSoundCore._etParamVIP_AEC.ETPARAM_VIP_AEC_ENABLE;
                    break;
                case MalcolmControlID.MicVoiceFcsEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICARRAY;
                    AParamID.paramId.paramIdVIP_MicArray = CTSoundCore._etParamVIP_MicArray.ETPARAM_VIP_MICARRAY_ENABLE;
                    break;
                case MalcolmControlID.MicVoiceFcsValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICARRAY;
                    AParamID.paramId.paramIdVIP_MicArray = CTSoundCore._etParamVIP_MicArray.ETPARAM_VIP_MICARRAY_VALUE;
                    break;
                // Reverb enable and presets map to the same reverb feature that group 103 uses for
                // the detailed reverb parameters.
                case MalcolmControlID.MicReverbEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ENABLE;
                    break;
                case MalcolmControlID.MicReverbActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.MicReverbEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ENUM_PRESET;
                    break;
                case MalcolmControlID.MicReverbSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_SAVE_PRESET;
                    break;
                case MalcolmControlID.MicReverbRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REMOVE_PRESET;
                    break;
                case MalcolmControlID.MicrophoneMasterMute:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdDeviceMicrophoneControl = CTSoundCore._etParamDeviceMicrophoneControl.ETPARAM_VIP_MICROPHONE_MASTER_MUTE;
                    break;
                case MalcolmControlID.MicrophoneBoost:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdDeviceMicrophoneControl = CTSoundCore._etParamDeviceMicrophoneControl.ETPARAM_VIP_MICROPHONE_BOOST;
                    break;
                // The source enumeration read by GetMicrophoneConfigSourceList; the type ID below
                // is the one GetMicrophoneConfigTypeBitmask is built for.
                case MalcolmControlID.MicrophoneConfigEnumSource:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdSystemMicrophoneConfig = CTSoundCore._etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_SOURCE;
                    break;
                case MalcolmControlID.MicrophoneConfigEnumType:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdSystemMicrophoneConfig = CTSoundCore._etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_TYPE;
                    break;
                case MalcolmControlID.MicrophoneConfigMic1Type:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdSystemMicrophoneConfig = CTSoundCore._etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_MIC1_TYPE;
                    break;
                case MalcolmControlID.MicrophoneConfigMic2Type:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MICROPHONE_CONTROL;
                    AParamID.paramId.paramIdSystemMicrophoneConfig = CTSoundCore._etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_MIC2_TYPE;
                    break;
                case MalcolmControlID.MicLineMic1Config:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_MIC1_LINEIN_CONFIG;
                    break;
                case MalcolmControlID.MicLineMic2Config:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_MIC2_LINEIN_CONFIG;
                    break;
                // The enumeration read by GetVIPSourceList; MicVIPSourceSelect below is the
                // selected source.
                case MalcolmControlID.MicEnumVIPSource:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_VIP_SOURCE;
                    break;
                case MalcolmControlID.MicVIPSourceSelect:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_PROCESSING_CONTROL;
                    AParamID.paramId.paramIdProcessingControl = CTSoundCore._etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_VIP_SOURCE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 102: the second microphone. It reuses the first microphone's parameter enums under
        /// separate second-instance features, so the feature, not the parameter value, tells the
        /// two microphones apart.
        /// </summary>
        void AssignParamIDMicLineIn2(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.Mic2VoiceFXEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENABLE;
                    break;
                case MalcolmControlID.Mic2VoiceFXActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.Mic2VoiceFXEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENUM_PRESET;
                    break;
                case MalcolmControlID.Mic2VoiceFXSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_SAVE_PRESET;
                    break;
                case MalcolmControlID.Mic2VoiceFXRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                    AParamID.paramId.paramIdVIP_VoiceFX = CTSoundCore._etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_REMOVE_PRESET;
                    break;
                case MalcolmControlID.Mic2SmrtVolEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME2;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = CTSoundCore._etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_ENABLE;
                    break;
                case MalcolmControlID.Mic2SmrtVolValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME2;
                    AParamID.paramId.paramIdVIP_MicSmartVolume = CTSoundCore._etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_VALUE;
                    break;
                case MalcolmControlID.Mic2EQEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENABLE;
                    break;
                case MalcolmControlID.Mic2EQActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.Mic2EQEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENUM_PRESET;
                    break;
                case MalcolmControlID.Mic2EQSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_SAVE_PRESET;
                    break;
                case MalcolmControlID.Mic2EQRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_REMOVE_PRESET;
                    break;
                case MalcolmControlID.Mic2EQPreampGain:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_PREAMP_GAIN;
                    break;
                case MalcolmControlID.Mic2EQBand1:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND1;
                    break;
                case MalcolmControlID.Mic2EQBand2:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND2;
                    break;
                case MalcolmControlID.Mic2EQBand3:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND3;
                    break;
                case MalcolmControlID.Mic2EQBand4:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND4;
                    break;
                case MalcolmControlID.Mic2EQBand5:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND5;
                    break;
                case MalcolmControlID.Mic2EQBand6:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND6;
                    break;
                case MalcolmControlID.Mic2EQBand7:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND7;
                    break;
                case MalcolmControlID.Mic2EQBand8:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_VIP_MICEQ2;
                    AParamID.paramId.paramIdVIP_MicEQ = CTSoundCore._etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND8;
                    break;
                // Reverb enable is the only reverb entry for the second microphone in this group.
                case MalcolmControlID.Mic2ReverbEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERIB2;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ENABLE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 103: the detailed reverb parameters, all in the same reverb feature as the enable
        /// and preset IDs of group 101.
        /// </summary>
        void AssignParamIDMicReverb(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.MicReverbRoomLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ROOM_LEVEL;
                    break;
                case MalcolmControlID.MicReverbRoomHF:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ROOM_HF;
                    break;
                case MalcolmControlID.MicReverbRoomLF:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ROOM_LF;
                    break;
                case MalcolmControlID.MicReverbDecayTime:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DECAY_TIME;
                    break;
                case MalcolmControlID.MicReverbDecayHFRatio:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DECAY_HF_RATIO;
                    break;
                case MalcolmControlID.MicReverbDecayLFRatio:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DECAY_LF_RATIO;
                    break;
                case MalcolmControlID.MicReverbReflectionsLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_LEVEL;
                    break;
                case MalcolmControlID.MicReverbReflectionsDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_DELAY;
                    break;
                case MalcolmControlID.MicReverbReverbLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_LEVEL;
                    break;
                case MalcolmControlID.MicReverbReverbDelay:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_DELAY;
                    break;
                case MalcolmControlID.MicReverbSize:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_SIZE;
                    break;
                case MalcolmControlID.MicReverbDiffusion:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DIFFUSION;
                    break;
                case MalcolmControlID.MicReverbAirAbsorptionHF:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_AIR_ABSORPTION_HF;
                    break;
                case MalcolmControlID.MicReverbDecayTimeScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DECAY_TIME_SCALE;
                    break;
                case MalcolmControlID.MicReverbDecayHFLimit:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DECAY_HF_LIMIT;
                    break;
                case MalcolmControlID.MicReverbReflectionsLevelScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_LEVEL_SCALE;
                    break;
                case MalcolmControlID.MicReverbReflectionsDelayScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_DELAY_SCALE;
                    break;
                case MalcolmControlID.MicReverbReverbLevelScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_LEVEL_SCALE;
                    break;
                case MalcolmControlID.MicReverbReverbDelayScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_DELAY_SCALE;
                    break;
                case MalcolmControlID.MicReverbHFCutOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_HF_CUTOFF;
                    break;
                case MalcolmControlID.MicReverbLFCutOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_LF_CUTOFF;
                    break;
                case MalcolmControlID.MicReverbDetuneRate:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DETUNE_RATE;
                    break;
                case MalcolmControlID.MicReverbDetuneDepth:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DETUNE_DEPTH;
                    break;
                case MalcolmControlID.MicReverbEchoDepth:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ECHO_DEPTH;
                    break;
                case MalcolmControlID.MicReverbEchoRate:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ECHO_RATE;
                    break;
                case MalcolmControlID.MicReverbDetuneRateScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_DETUNE_RATE_SCALE;
                    break;
                case MalcolmControlID.MicReverbEchoRateScale:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_ECHO_RATE_SCALE;
                    break;
                case MalcolmControlID.MicReverbReflectionsPanAzimuth:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_PAN_AZIMUTH;
                    break;
                case MalcolmControlID.MicReverbReflectionsPanDiverge:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REFLECTIONS_PAN_DIVERGE;
                    break;
                case MalcolmControlID.MicReverbReverbPanAzimuth:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_PAN_AZIMUTH;
                    break;
                case MalcolmControlID.MicReverbReverbPanDiverge:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_REVERB;
                    AParamID.paramId.paramIdReverb = CTSoundCore._etParamReverb.ETPARAM_REVERB_REVERB_PAN_DIVERGE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 5: a ten-band EQ with preamp gain and preset management, all in one feature.
        /// </summary>
        void AssignParamIDEqualizer(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.EqualizerEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_ENABLE;
                    break;
                case MalcolmControlID.EqualizerActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.EqualizerEnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_ENUM_PRESET;
                    break;
                case MalcolmControlID.EqualizerSavePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_SAVE_PRESET;
                    break;
                case MalcolmControlID.EqualizerRemovePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_REMOVE_PRESET;
                    break;
                case MalcolmControlID.EqualizerPreamp:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_PREAMP_GAIN;
                    break;
                case MalcolmControlID.EqualizerBand1:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND1;
                    break;
                case MalcolmControlID.EqualizerBand2:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND2;
                    break;
                case MalcolmControlID.EqualizerBand3:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND3;
                    break;
                case MalcolmControlID.EqualizerBand4:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND4;
                    break;
                case MalcolmControlID.EqualizerBand5:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND5;
                    break;
                case MalcolmControlID.EqualizerBand6:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND6;
                    break;
                case MalcolmControlID.EqualizerBand7:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND7;
                    break;
                case MalcolmControlID.EqualizerBand8:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND8;
                    break;
                case MalcolmControlID.EqualizerBand9:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND9;
                    break;
                case MalcolmControlID.EqualizerBand10:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER;
                    AParamID.paramId.paramIdGraphicEQ = CTSoundCore._etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND10;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 6: a single pitch-shift parameter in semitones.
        /// </summary>
        void AssignParamIDKaraoke(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.PitchShiftFactor:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_PITCHSHIFT;
                    AParamID.paramId.paramIdPitchShift = CTSoundCore._etParamPitchShift.ETPARAM_PITCH_SHIFT_PITCH_SEMITONE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 7: encoder and decoder settings spread over three features; the three decoder
        /// modes share one feature.
        /// </summary>
        void AssignParamIDCinematic(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.CineEncDDLEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DDLIVEPC;
                    AParamID.paramId.paramIdDDLive = CTSoundCore._etParamDDLive.ETPARAM_DDLIVEPC_ENABLE;
                    break;
                case MalcolmControlID.CineEncDTSEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_INTERACTIVEPC;
                    AParamID.paramId.paramIdDTSInteractive = CTSoundCore._etParamDTSInteractive.ETPARAM_INTERACTIVEPC_ENABLE;
                    break;
                case MalcolmControlID.CineEncDTSNeoPCEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_INTERACTIVEPC;
                    AParamID.paramId.paramIdDTSInteractive = CTSoundCore._etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_ENABLE;
                    break;
                case MalcolmControlID.CineEncDTSNeoPCMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_INTERACTIVEPC;
                    AParamID.paramId.paramIdDTSInteractive = CTSoundCore._etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_MODE;
                    break;
                case MalcolmControlID.CineEncDTSNeoPCLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_INTERACTIVEPC;
                    AParamID.paramId.paramIdDTSInteractive = CTSoundCore._etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_LEVEL;
                    break;
                case MalcolmControlID.CineDecDRCMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DOLBYDIGITAL;
                    AParamID.paramId.paramIdDolbyDigital = CTSoundCore._etParamDolbyDigital.ETPARAM_DD_DRC_MODE;
                    break;
                case MalcolmControlID.CineDecDPLMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DOLBYDIGITAL;
                    AParamID.paramId.paramIdDolbyDigital = CTSoundCore._etParamDolbyDigital.ETPARAM_DD_DPL_MODE;
                    break;
                case MalcolmControlID.CineDecDDExMode:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_DOLBYDIGITAL;
                    AParamID.paramId.paramIdDolbyDigital = CTSoundCore._etParamDolbyDigital.ETPARAM_DD_DDEX_MODE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 8: jack setup. JackStatus and JackInfo are the pair that GetJackInfoList reads.
        /// </summary>
        void AssignParamIDJackSetup(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.JackEnumDeviceConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_JACK_ENUM_DEVICECONFIG;
                    break;
                case MalcolmControlID.JackDeviceConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_JACK_DEVICECONFIG;
                    break;
                case MalcolmControlID.JackLineOutConfig:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_LINE_OUT_CONFIG;
                    break;
                case MalcolmControlID.JackStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_JACK_STATUS;
                    break;
                case MalcolmControlID.JackInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_JACK_INFO;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 9: device-level options spread over several features. They include the
        /// hardware-profile commands, the LED and siren switches, Bluetooth device info and the two
        /// miscellaneous command forms.
        /// </summary>
        void AssignParamIDAdvance(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {                
                case MalcolmControlID.AdvBitMatch:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_BITMATCH;
                    break;
                case MalcolmControlID.AdvSpdifOutSource:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_SPDIF_OUT_SOURCE;
                    break;
                case MalcolmControlID.AdvUSBPowerOverdrive:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_EXTENSION;
                    AParamID.paramId.paramIdUSBPowerOverdrive = CTSoundCore._etParamUSBPowerOverdrive.ETPARAM_USB_POWER_OVERDRIVE;
                    break;
                case MalcolmControlID.AdvBluetoothAutoConnect:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_BLUETOOTH;
                    AParamID.paramId.paramIdBluetoothAutoConnect = CTSoundCore._etParamBluetoothAutoConnect.ETPARAM_BLUETOOTH_AUTOCONNECT;
                    break;
                    
                case MalcolmControlID.AdvNumHWProfileTHX:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL;
                    AParamID.paramId.paramIdHWProfileControl = CTSoundCore._etParamHWProfileControl.ETPARAM_NUM_HW_PROFILE;
                    break;
                case MalcolmControlID.AdvSaveHWProfileTHX:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL;
                    AParamID.paramId.paramIdHWProfileControl = CTSoundCore._etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE;
                    break;
                case MalcolmControlID.AdvSaveHWProfileTHXValid:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL;
                    AParamID.paramId.paramIdHWProfileControl = CTSoundCore._etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE_VALID;
                    break;
                case MalcolmControlID.AdvLoadHWProfileTHX:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL;
                    AParamID.paramId.paramIdHWProfileControl = CTSoundCore._etParamHWProfileControl.ETPARAM_LOAD_HW_PROFILE;
                    break;
                case MalcolmControlID.AdvQueryHWProfileTHX:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_SPKHP_HW_PROFILE_CONTROL;
                    AParamID.paramId.paramIdHWProfileControl = CTSoundCore._etParamHWProfileControl.ETPARAM_QUERY_HW_PROFILE;
                    break;                    
                                       
                case MalcolmControlID.AdvLEDOnOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_LED_CONTROL;
                    AParamID.paramId.paramIdLEDControl = CTSoundCore._etParamLEDControl.ETPARAM_LED_ONOFF;
                    break;                   
                case MalcolmControlID.AdvSirenCtrlEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_SIREN_CONTROL;
                    AParamID.paramId.paramIdSirenControl = CTSoundCore._etParamSirenControl.ETPARAM_SIREN_CONTROL;
                    break;
                // Read by GetBluetoothDeviceInfo, on which CheckBluetoothConnectedToCorrectDevice
                // and LoadFeatureSet depend.
                case MalcolmControlID.AdvBluetoothDeviceInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_CONTROL;
                    AParamID.paramId.paramIdMalcolmDeviceControl = CTSoundCore._etParamMalcolmDeviceControl.ETPARAM_BT_DEVICE_INFO;
                    break;
                case MalcolmControlID.AdvMiscellaneousSingleCommand:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS;
                    AParamID.paramId.paramIdMiscellaneous = CTSoundCore._etParamMiscellaneous.ETPARAM_MISCELLANEOUS_SINGLE_COMMAND;
                    break;
                // The same feature and parameter that SetMiscellaneousMultipleCommand builds by
                // hand.
                case MalcolmControlID.AdvMiscellaneousMultipleCommands:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS;
                    AParamID.paramId.paramIdMiscellaneous = CTSoundCore._etParamMiscellaneous.ETPARAM_MISCELLANEOUS_MULTIPLE_COMMANDS;
                    break;
                    
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 11: environment enable and value, plus preset enumeration and selection.
        /// </summary>
        void AssignParamIDEAXReverb(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.EAXEnvEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_EAXENVIRONMENT;
                    AParamID.paramId.paramIdEAXEnvironment = CTSoundCore._etParamEAXEnvironment.ETPARAM_EAXENVIRONMENT_ENABLE;
                    break;
                case MalcolmControlID.EAXEnvValue:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_EAXENVIRONMENT;
                    AParamID.paramId.paramIdEAXEnvironment = CTSoundCore._etParamEAXEnvironment.ETPARAM_EAXENVIRONMENT_VALUE;
                    break;
                case MalcolmControlID.EAX3ActivePreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_EXBASSCONTROL;
                    AParamID.paramId.paramIdEAX3 = CTSoundCore._etParamEAX3.ETPARAM_EAX3_ACTIVE_PRESET;
                    break;
                case MalcolmControlID.EAX3EnumPreset:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_PROCESSING_EXBASSCONTROL;
                    AParamID.paramId.paramIdEAX3 = CTSoundCore._etParamEAX3.ETPARAM_EAX3_ENUM_PRESET;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 12: a single switch parameter in the effects master feature.
        /// </summary>
        void AssignParamIDScoutMode(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.ScoutModeOnOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_EFX_MASTER_CONTROL;
                    AParamID.paramId.paramIdEfxMasterControl = CTSoundCore._etParamEfxMasterControl.ETPARAM_EFX_SCOUT_ON_OFF;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 13: an effects master switch plus the effects-profile commands for count, info,
        /// save, load, active, detail, avatar, restore and load completion.
        /// </summary>
        void AssignParamIDHWProfile(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.SBXMasterOnOff:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_EFX_MASTER_CONTROL;
                    AParamID.paramId.paramIdEfxMasterControl = CTSoundCore._etParamEfxMasterControl.ETPARAM_EFX_SBX_ON_OFF;
                    break;
                case MalcolmControlID.ProfileNum:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_NUM;
                    break;
                case MalcolmControlID.ProfileInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_INFO;
                    break;
                case MalcolmControlID.ProfileSave:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_SAVE;
                    break;
                case MalcolmControlID.ProfileLoad:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD;
                    break;
                case MalcolmControlID.ProfileActive:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_ACTIVE;
                    break;
                case MalcolmControlID.ProfileDetail:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_DETAIL;
                    break;
                case MalcolmControlID.ProfileAvatarID:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_AVATARID;
                    break;
                case MalcolmControlID.ProfileRestore:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_RESTORE;
                    break;
                case MalcolmControlID.ProfileLoadComplete:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_MALCOLM_EFFECTS_PROFILE;
                    AParamID.paramId.paramIdEffectsProfile = CTSoundCore._etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD_COMPLETE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }
        
        /// <summary>
        /// Group 14: the device control permission state.
        /// </summary>
        void AssignParamIDDeviceControlPermission(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.DeviceControlPermissionState:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DEVICE_CONTROL_PERMISSION;
                    AParamID.paramId.paramIdDeviceControlPermission = CTSoundCore._etParamDeviceControlPermission.ETPARAM_DEVICE_CONTROL_PERMISSION_STATE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 15: status, battery, polling and version parameters, all in one feature.
        /// </summary>
        void AssignParamIDXena2Control(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.Xena2ControlSlotcardStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_CONTROL_SLOTCARD_STATUS;
                    break;
                case MalcolmControlID.Xena2ControlHeadsetStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_CONTROL_HEADSET_STATUS;
                    break;
                case MalcolmControlID.Xena2ControlPulsation:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_PULSATION;
                    break;
                case MalcolmControlID.Xena2ControlIntensity:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_INTENSITY;
                    break;
                case MalcolmControlID.Xena2ControlBatteryLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_BATTERY_LEVEL;
                    break;
                case MalcolmControlID.Xena2ControlBatteryLevelStepSize:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_BATTERY_LEVEL_STEPSIZE;
                    break;
                case MalcolmControlID.Xena2ControlBatteryChargingStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_BATTERY_CHARGING_STATUS;
                    break;
                case MalcolmControlID.Xena2ControlLowBattStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_LOW_BATT_STATUS;
                    break;
                case MalcolmControlID.Xena2ControlUSBPowered:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_USB_POWERED;
                    break;
                case MalcolmControlID.Xena2ControlPollingInterval:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_POLLING_INTERVAL;
                    break;
                case MalcolmControlID.Xena2ControlTxVersion:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_TX_VERSION;
                    break;
                case MalcolmControlID.Xena2ControlRxVersion:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL;
                    AParamID.paramId.paramIdXena2Control = CTSoundCore._etParamXena2Control.ETPARAM_XENA2_RX_VERSION;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 16: battery device info, level and status. This mapper is public, unlike most of
        /// the others.
        /// </summary>
        public void AssignParamIDBattery(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.BatteryInfo:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS;
                    AParamID.paramId.paramIdBattery = CTSoundCore._etParamBattery.ETPARAM_BATTERY_DEVICE_INFO;
                    break;
                case MalcolmControlID.BatteryLevel:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS;
                    AParamID.paramId.paramIdBattery = CTSoundCore._etParamBattery.ETPARAM_BATTERY_LEVEL;
                    break;
                case MalcolmControlID.BatteryStatus:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS;
                    AParamID.paramId.paramIdBattery = CTSoundCore._etParamBattery.ETPARAM_BATTERY_STATUS;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Group 17: the ANC enable parameter; this mapper is public as well.
        /// </summary>
        public void AssignParamIDDeviceFeature(ref CTSoundCore._stParam AParamID, MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.ANCEnable:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_DIRECTAUDIO_ANC_CONTROL;
                    AParamID.paramId.paramIdANC = CTSoundCore._etParamANC.ETPARAM_ANC_ENABLE;
                    break;
                default:
                    AParamID.featureId = CTSoundCore._etFeature.ETFEATURE_INVALID;
                    AParamID.paramId.paramIdInvalid = CTSoundCore._etParam.ETPARAM_INVALID;
                    Util.PrintDebug("Malcolm Control ID Not Found - " + AID.ToString());
                    break;
            }
        }

        /// <summary>
        /// Packs the play control, channel mask and duration in seconds into one structure and
        /// sends it through the wave-test parameter. Duration is a ushort, so the longest value is
        /// 65535 seconds. Returns false without a device.
        /// </summary>
        public bool SetWhiteNoiseTestControl(etSpeakerWhiteNoiseTestControls_Playback bControl, etSpeakerWhiteNoiseTestControls_ChannelMask ChannelMask, ushort usDuration)
        {
            bool bResult = false;
            if (bIsInitialized)
            {
                CTSoundCore._stParam AParamID = NewParamID(MalcolmControlID.WaveTest);

                stSpeakerWhiteNoiseTestControls speakerWhiteNoiseTestControls = new stSpeakerWhiteNoiseTestControls();
                // The enum values are narrowed to a byte and a uint to fit the structure's fields.
                // An enum value above 255 loses its upper bits in the byte cast.
                speakerWhiteNoiseTestControls.bControl = (byte)bControl;
                speakerWhiteNoiseTestControls.dwChannelMask = (uint)ChannelMask;
                speakerWhiteNoiseTestControls.usDurationInSeconds = usDuration;
                
                CTSoundCore._PARAM_DATA ParamData = new CTSoundCore._PARAM_DATA();
                ParamData.paramData = Marshal.AllocHGlobal(Marshal.SizeOf(speakerWhiteNoiseTestControls));
                Marshal.StructureToPtr(speakerWhiteNoiseTestControls, ParamData.paramData, false);
                ParamData.paramSize = (uint)Marshal.SizeOf(speakerWhiteNoiseTestControls);

                bResult = SetParamValueEx(AParamID, ref ParamData);
                Marshal.FreeHGlobal(ParamData.paramData);
            }
            return bResult;
        }
    }

    /// <summary>
    /// COM callback sink. The device calls EventCallback, which logs the feature and parameter,
    /// raises CallbackHandler and logs again after the handlers return. The two lines therefore
    /// bracket the time spent in SoundCoreObject.HandleEventCallback and its consumer.
    /// </summary>
    class EventMonitor : ICallback
    {
        public event EventCallbackHandler CallbackHandler;
        public void EventCallback(_stEventInfo eventInfo)
        {
            // paramId is printed in hex.
            Util.PrintDebug("EventMonitor Receive: " + eventInfo.eventData.callbackParam.featureId + " + " + eventInfo.eventData.callbackParam.paramId.ToString("X"));
            // Without a subscriber the event is only logged.
            if (CallbackHandler != null)
                CallbackHandler(eventInfo);
            Util.PrintDebug("EventMonitor finish: " + eventInfo.eventData.callbackParam.featureId + " + " + eventInfo.eventData.callbackParam.paramId.ToString("X"));
        }
    }
}
