/*
 * Keeps process-wide registries of native object addresses, stored as Int64 values and grouped
 * into SC, VC, FT and generic families. The first Add call for a family creates all of that
 * family's stores under a shared init lock, and it may start a background cleaner thread. Each
 * later Add records an address once, calling UnlockXObject on that first registration except in
 * the generic store. Lookup and Remove probe a family's stores in a fixed order and stop at the
 * first hit. The cleaner threads poll once a second, weigh private memory against 1 GiB and call
 * their family's Clean method, and Close stops and joins them.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using msclr;
using Elnovex.XDL;
using Elnovex.NXDL;

namespace Elnovex.NXDL {
public partial class Xfn {
  /// <summary>
  /// Tests each enum value in turn; any value not listed falls through to the final return of an
  /// empty string.
  /// </summary>
  public static String GetDataTypeString(eDataType type) {
    if(type == eDataType.PINT08) return "Unsigned 8-bit integer";
    if(type == eDataType.SINT08) return "Signed 8-bit integer";
    if(type == eDataType.PINT16) return "Unsigned 16-bit integer";
    if(type == eDataType.SINT16) return "Signed 16-bit integer";
    if(type == eDataType.PINT32) return "Unsigned 32-bit integer";
    if(type == eDataType.SINT32) return "Signed 32-bit integer";
    if(type == eDataType.REAL32) return "32-bit real number";
    if(type == eDataType.REAL64) return "64-bit real number";
    if(type == eDataType.PINT08C) return "Unsigned 8-bit complex";
    if(type == eDataType.SINT08C) return "Signed 8-bit complex";
    if(type == eDataType.PINT16C) return "Unsigned 16-bit complex";
    if(type == eDataType.SINT16C) return "Signed 16-bit complex";
    if(type == eDataType.PINT32C) return "Unsigned 32-bit complex";
    if(type == eDataType.SINT32C) return "Signed 32-bit complex";
    if(type == eDataType.REAL32C) return "32-bit real complex";
    if(type == eDataType.REAL64C) return "64-bit real complex";
    if(type == eDataType.GRAY) return "Datatype for gray image";
    if(type == eDataType.RGB) return "Datatype for RGB image";
    if(type == eDataType.BGR) return "Datatype for BGR image";
    if(type == eDataType.RGBA) return "Datatype for RGBA image";
    if(type == eDataType.BGRA) return "Datatype for BGRA image";
    if(type == eDataType.ARGB) return "Datatype for ARGB image";
    if(type == eDataType.ABGR) return "Datatype for ABGR image";
    if(type == eDataType.RGB565) return "Datatype for RGB565 image";
    if(type == eDataType.BGR565) return "Datatype for BGR565 image";
    if(type == eDataType.RGBA5551) return "Datatype for RGBA5551 image";
    if(type == eDataType.BGRA5551) return "Datatype for BGRA5551 image";
    if(type == eDataType.ARGB1555) return "Datatype for ARGB1555 image";
    if(type == eDataType.ABGR1555) return "Datatype for ABGR1555 image";
    return "";
  }

  /// <summary>
  /// Stops and joins the threads only; addresses already recorded stay in their stores and are not
  /// released.
  /// </summary>
  public static void Close() {
    Close(false);
  }

  /// <summary>
  /// Stops the auto-clean threads and waits for them; with bCleanGCMap the SC, VC and FT stores
  /// are cleaned too.
  /// </summary>
  public static void Close(bool bCleanGCMap) {
    // The flags must be set before the joins, because each loop checks its flag only at the top of
    // an iteration, after a one-second sleep. A Join can therefore block for about a second, or
    // longer while a clean pass is running.
    m_bStopGCMapSCThread = true;
    m_bStopGCMapVCThread = true;
    m_bStopGCMapFTThread = true;
    // A null entry means that family's thread was never started, so it is skipped.
    foreach(Thread thread in new Thread[] { m_GCMapSCThread, m_GCMapVCThread, m_GCMapFTThread }) {
      if(thread != null)
        thread.Join();
    }
    // The stop flags are not reset here, so any cleaner thread started later would leave its loop
    // on its first check.
    m_GCMapSCThread = null;
    m_GCMapVCThread = null;
    m_GCMapFTThread = null;

    // Cleaning runs after the joins, so no cleaner thread can be releasing the same addresses at
    // the same moment.
    if(bCleanGCMap) {
      CleanGCMapSC();
      CleanGCMapVC();
      CleanGCMapFT();
    }
  }

  /// <summary>
  /// Each Clean method releases every object its stores hold through the native core and empties
  /// the stores.
  /// </summary>
  public static void CleanGCMapSC() {
    CleanGCStore(m_GCMapScene);
    CleanGCStore(m_GCMapSC);
  }

  public static void CleanGCMapVC() {
    CleanGCStore(m_GCMapVCBase);
    CleanGCStore(m_GCMapVCLayer);
    CleanGCStore(m_GCMapVCObj);
  }

  public static void CleanGCMapFT() {
    CleanGCStore(m_GCMapFTDataSource);
    CleanGCStore(m_GCMapFTLayer);
    CleanGCStore(m_GCMapFTFeature);
    CleanGCStore(m_GCMapFTGeom);
  }

  /// <summary>
  /// Each boxed Int64 is cast back to a native XObject pointer and released. The list is cleared
  /// inside the same lock, so no Add or Remove can run between the release and the clear.
  /// </summary>
  static unsafe void CleanGCStore(ArrayList store) {
    if(store == null)
      return;
    lock(store) {
      foreach(Int64 lPointer in store)
        Elnovex.XDL.xObject.ReleaseXObject((Elnovex.XDL.XObject*)(IntPtr)lPointer);
      store.Clear();
    }
  }

  /// <summary>
  /// Only the keys are addresses; the Add methods always store 0 as the value, and it is ignored
  /// here.
  /// </summary>
  static unsafe void CleanGCStore(Dictionary<Int64, int> store) {
    if(store == null)
      return;
    lock(store) {
      foreach(Int64 lPointer in store.Keys)
        Elnovex.XDL.xObject.ReleaseXObject((Elnovex.XDL.XObject*)(IntPtr)lPointer);
      store.Clear();
    }
  }

  /// <summary>
  /// Created on first use; the same object can be added more than once.
  /// </summary>
  public static void AddToGCArray(Object obj) {
    if(null == m_GCArray)
      m_GCArray = new System.Collections.ArrayList();
    m_GCArray.Add(obj);
  }

  /// <summary>
  /// ArrayList.Remove takes out only the first matching entry, so an object added twice stays in
  /// once.
  /// </summary>
  public static void RemoveFromGCArray(Object obj) {
    if(m_GCArray != null && obj != null &&
      m_GCArray.Contains(obj)) {
      m_GCArray.Remove(obj);
    }
  }

  /// <summary>
  /// Managed references kept in a list, separate from the native address stores below.
  /// </summary>
  static private ArrayList		m_GCArray = null;

  /// <summary>
  /// Dictionary stores find a key by hashing, while the ArrayList stores are scanned linearly by
  /// Contains and IndexOf, which compare boxed Int64 values by Equals.
  /// </summary>
  static private Dictionary<Int64, int>	m_GCMapSC = null;
  static private ArrayList m_GCMapScene = null;

  static private Dictionary<Int64, int>	m_GCMapVCObj = null;
  static private ArrayList		m_GCMapVCLayer = null;
  static private ArrayList		m_GCMapVCBase = null;

  static private Dictionary<Int64, int>	m_GCMapFTGeom = null;
  static private ArrayList		m_GCMapFTFeature = null;
  static private ArrayList		m_GCMapFTLayer = null;
  static private ArrayList		m_GCMapFTDataSource = null;

  /// <summary>
  /// No Clean method or thread reads this store; entries leave it only through
  /// RemoveFromGCMapGeneric.
  /// </summary>
  static private Dictionary<Int64, int>	m_GCMapGeneric = null;

  /// <summary>
  /// Every Add method takes this one lock for first-time creation, so two first calls cannot both
  /// build the stores.
  /// </summary>
  static private readonly object m_GCMapInitLock = new object();

  /// <summary>
  /// Each thread reference is set when its family's stores are first created with auto-clean on,
  /// and its paired flag is read by that thread's loop once per second.
  /// </summary>
  static private Thread m_GCMapSCThread = null;
  static private bool m_bStopGCMapSCThread = false;

  static private Thread m_GCMapVCThread = null;
  static private bool m_bStopGCMapVCThread = false;

  static private Thread m_GCMapFTThread = null;
  static private bool m_bStopGCMapFTThread = false;

  /// <summary>
  /// Read at store creation to decide whether to start a thread, and read each second by a running
  /// thread, which ends itself once its flag is false.
  /// </summary>
  static private bool m_bEnableAutoGCMapSC = true;
  static private bool m_bEnableAutoGCMapVC = true;
  static private bool m_bEnableAutoGCMapFT = true;

  /// <summary>
  /// Base interval in loop iterations, each about one second long. The adaptive interval starts
  /// here and is capped at ten times this value, 300.
  /// </summary>
  static private int m_nDefaultAutoCleanGCMapTime = 30;

  /// <summary>
  /// Returns true if the address is in either SC store; if either store is still null, it returns
  /// false without checking.
  /// </summary>
  public static unsafe bool LookupGCMapSC(void* pObj) {
    if(m_GCMapSC != null && m_GCMapScene != null) {
      long lPointer;
      bool bFoundSceneObj;
      // The two locks are taken one after the other and never nested, and the scene-list result is
      // carried into the second lock.
      lock(m_GCMapScene) {
        lPointer = (long)(IntPtr)pObj;
        bFoundSceneObj = m_GCMapScene.Contains(lPointer);
      }
      lock(m_GCMapSC) {
        bool bFound = m_GCMapSC.ContainsKey(lPointer);
        if(!bFoundSceneObj && !bFound)
          return false;
        else
          return true;
      }
    }
    return false;
  }

  public static unsafe void AddToGCMapVC(void* pObj, int type) {
    // The first call creates all three stores together and starts the cleanup thread once, so the
    // thread only runs after something has been registered; the lock keeps two first calls from
    // each creating them.
    lock(m_GCMapInitLock)
    if(m_GCMapVCObj == null) {
      m_GCMapVCObj = new Dictionary<Int64, int>();
      m_GCMapVCLayer = new ArrayList();
      m_GCMapVCBase = new ArrayList();

      if(m_bEnableAutoGCMapVC == true) {
        m_GCMapVCThread = new System.Threading.Thread(CleanGCMapVCThread);
        m_GCMapVCThread.Start();
      }
    }

    // The type picks the store: display-base and display-layer objects go into lists, and every
    // other type goes into the dictionary. UnlockXObject is called only when the address is first
    // added, so adding it twice unlocks it once.
    if(type == (int)Elnovex.XDL.eVCType.VC_DISPLAYBASE) {
      if(m_GCMapVCBase != null) {
        lock(m_GCMapVCBase) {
          Int64 lPointer = (Int64)(IntPtr)pObj;
          if(!m_GCMapVCBase.Contains(lPointer)) {
            Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
            m_GCMapVCBase.Add(lPointer);
          }
        }
      }
    } else if(type == (int)Elnovex.XDL.eVCType.VC_DISPLAYLAYER) {
      if(m_GCMapVCLayer != null) {
        lock(m_GCMapVCLayer) {
          Int64 lPointer = (Int64)(IntPtr)pObj;
          if(!m_GCMapVCLayer.Contains(lPointer)) {
            Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
            m_GCMapVCLayer.Add(lPointer);
          }
        }
      }
    } else {
      if(m_GCMapVCObj != null) {
        lock(m_GCMapVCObj) {
          Int64 lPointer = (Int64)(IntPtr)pObj;
          if(!m_GCMapVCObj.ContainsKey(lPointer)) {
            Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
            m_GCMapVCObj.Add(lPointer, 0);
          }
        }
      }
    }
  }

  /// <summary>
  /// Checks the base list, then the layer list, then the object dictionary, and skips later stores
  /// after a hit. For example, an address in the layer list gives base false and layer true, so the
  /// dictionary is skipped and the else-if branch returns true.
  /// </summary>
  public static unsafe bool LookupGCMapVC(void* pObj) {
    bool bFoundVCBaseObj = false;
    if(m_GCMapVCBase != null) {
      lock(m_GCMapVCBase) {
        bFoundVCBaseObj = m_GCMapVCBase.Contains((Int64)(IntPtr)pObj);
      }
    }

    bool bFoundVCLayerObj = false;
    if(m_GCMapVCLayer != null && bFoundVCBaseObj == false) {
      lock(m_GCMapVCLayer) {
        bFoundVCLayerObj = m_GCMapVCLayer.Contains((Int64)(IntPtr)pObj);
      }
    }
    if(m_GCMapVCObj != null && bFoundVCBaseObj == false && bFoundVCLayerObj == false) {
      lock(m_GCMapVCObj) {
        if(m_GCMapVCObj.ContainsKey((Int64)((IntPtr)pObj)))
          return true;
      }
    } else if(bFoundVCBaseObj || bFoundVCLayerObj)
      return true;
    return false;
  }

  /// <summary>
  /// Drops the address from the first store that holds it and returns there. Only the record goes;
  /// no native call is made, so later clean passes will not release this object.
  /// </summary>
  public static unsafe void RemoveFromGCMapVC(void* pObj) {
    if(m_GCMapVCBase != null) {
      bool bFound = false;
      lock(m_GCMapVCBase) {
        Int64 iRes = (Int64)(IntPtr)pObj;
        if(m_GCMapVCBase.Contains(iRes)) {
          int nIndex = m_GCMapVCBase.IndexOf(iRes);
          m_GCMapVCBase.RemoveAt(nIndex);
          bFound = true;
        }
      }
      if(bFound == true) {
        return;
      }
    }

    if(m_GCMapVCLayer != null) {
      bool bFound = false;
      lock(m_GCMapVCLayer) {
        Int64 lRes = (Int64)(IntPtr)pObj;
        if(m_GCMapVCLayer.Contains(lRes)) {
          int nIndex = m_GCMapVCLayer.IndexOf(lRes);
          m_GCMapVCLayer.RemoveAt(nIndex);
          bFound = true;
        }
      }
      if(bFound == true) {
        return;
      }
    }

    if(m_GCMapVCObj != null) {
      lock(m_GCMapVCObj) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(m_GCMapVCObj.ContainsKey(lPointer))
          m_GCMapVCObj.Remove(lPointer);
      }
    }

  }

  public static unsafe void AddToGCMapFTFeature(void* pObj) {
    lock(m_GCMapInitLock)
    if(m_GCMapFTFeature == null) {
      // Creates all four stores at once, under the same lock as the other Add methods. If another
      // Add method has already created them, this branch is skipped because its own store is no
      // longer null.
      m_GCMapFTGeom = new Dictionary<Int64, int>();
      m_GCMapFTFeature = new ArrayList();
      m_GCMapFTLayer = new ArrayList();
      m_GCMapFTDataSource = new ArrayList();
      if(m_bEnableAutoGCMapFT == true) {
        m_GCMapFTThread = new System.Threading.Thread(CleanGCMapFTThread);
        m_GCMapFTThread.Start();
      }
    }

    if(m_GCMapFTFeature != null) {
      lock(m_GCMapFTFeature) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(!m_GCMapFTFeature.Contains(lPointer)) {
          Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
          m_GCMapFTFeature.Add(lPointer);
        }
      }
    }
  }

  /// <summary>
  /// Same lazy creation as the other FT Add methods, keyed on this method's own store. Because all
  /// four FT stores are created together, whichever FT Add runs first builds them.
  /// </summary>
  public static unsafe void AddToGCMapFTGeom(void* pObj) {
    lock(m_GCMapInitLock)
    if(m_GCMapFTGeom == null) {
      m_GCMapFTGeom = new Dictionary<Int64, int>();
      m_GCMapFTFeature = new ArrayList();
      m_GCMapFTLayer = new ArrayList();
      m_GCMapFTDataSource = new ArrayList();
      if(m_bEnableAutoGCMapFT == true) {
        m_GCMapFTThread = new System.Threading.Thread(CleanGCMapFTThread);
        m_GCMapFTThread.Start();
      }
    }

    // Geometries go into a dictionary, while the other FT kinds use lists.
    if(m_GCMapFTGeom != null) {
      lock(m_GCMapFTGeom) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(!m_GCMapFTGeom.ContainsKey(lPointer)) {
          Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
          m_GCMapFTGeom.Add(lPointer, 0);
        }
      }
    }
  }

  /// <summary>
  /// Registers a layer address in its list, unlocking it on first registration only.
  /// </summary>
  public static unsafe void AddToGCMapFTLayer(void* pObj) {
    lock(m_GCMapInitLock)
    if(m_GCMapFTLayer == null) {
      m_GCMapFTGeom = new Dictionary<Int64, int>();
      m_GCMapFTFeature = new ArrayList();
      m_GCMapFTLayer = new ArrayList();
      m_GCMapFTDataSource = new ArrayList();
      if(m_bEnableAutoGCMapFT == true) {
        m_GCMapFTThread = new System.Threading.Thread(CleanGCMapFTThread);
        m_GCMapFTThread.Start();
      }
    }

    if(m_GCMapFTLayer != null) {
      lock(m_GCMapFTLayer) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(!m_GCMapFTLayer.Contains(lPointer)) {
          Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
          m_GCMapFTLayer.Add(lPointer);
        }
      }
    }
  }

  /// <summary>
  /// Registers a data-source address in its list, unlocking it on first registration only.
  /// </summary>
  public static unsafe void AddToGCMapFTDataSource(void* pObj) {
    lock(m_GCMapInitLock)
    if(m_GCMapFTDataSource == null) {
      m_GCMapFTGeom = new Dictionary<Int64, int>();
      m_GCMapFTFeature = new ArrayList();
      m_GCMapFTLayer = new ArrayList();
      m_GCMapFTDataSource = new ArrayList();
      if(m_bEnableAutoGCMapFT == true) {
        m_GCMapFTThread = new System.Threading.Thread(CleanGCMapFTThread);
        m_GCMapFTThread.Start();
      }
    }

    if(m_GCMapFTDataSource != null) {
      lock(m_GCMapFTDataSource) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(!m_GCMapFTDataSource.Contains(lPointer)) {
          Elnovex.XDL.xObject.UnlockXObject((Elnovex.XDL.XObject*)pObj);
          m_GCMapFTDataSource.Add(lPointer);
        }
      }
    }
  }

  /// <summary>
  /// Probes data source, then layer, then feature, then geometry, and skips the rest after the
  /// first hit, as LookupGCMapVC does.
  /// </summary>
  public static unsafe bool LookupGCMapFT(void* pObj) {
    bool bFoundFTDataSourceObj = false;
    if(m_GCMapFTDataSource != null) {
      lock(m_GCMapFTDataSource) {
        bFoundFTDataSourceObj = m_GCMapFTDataSource.Contains((Int64)(IntPtr)pObj);
      }
    }

    bool bFoundFTLayerObj = false;
    if(m_GCMapFTLayer != null && bFoundFTDataSourceObj == false) {
      lock(m_GCMapFTLayer) {
        bFoundFTLayerObj = m_GCMapFTLayer.Contains((Int64)(IntPtr)pObj);
      }
    }

    bool bFoundFTFeatureObj = false;
    if(m_GCMapFTFeature != null && bFoundFTDataSourceObj == false && bFoundFTLayerObj == false) {
      lock(m_GCMapFTFeature) {
        bFoundFTFeatureObj = m_GCMapFTFeature.Contains((Int64)(IntPtr)pObj);
      }
    }
    if(m_GCMapFTGeom != null &&
      bFoundFTDataSourceObj == false && bFoundFTLayerObj == false && bFoundFTFeatureObj == false) {
      lock(m_GCMapFTGeom) {
        if(m_GCMapFTGeom.ContainsKey((Int64)((IntPtr)pObj)))
          return true;
      }
    } else if(bFoundFTDataSourceObj || bFoundFTLayerObj || bFoundFTFeatureObj)
      return true;
    return false;
  }

  /// <summary>
  /// Removes from the first store that holds the address, in the same order as LookupGCMapFT. The
  /// native object is not touched.
  /// </summary>
  public static unsafe void RemoveFromGCMapFT(void* pObj) {
    if(m_GCMapFTDataSource != null) {
      bool bFound = false;
      lock(m_GCMapFTDataSource) {
        Int64 iRes = (Int64)(IntPtr)pObj;
        if(m_GCMapFTDataSource.Contains(iRes)) {
          int nIndex = m_GCMapFTDataSource.IndexOf(iRes);
          m_GCMapFTDataSource.RemoveAt(nIndex);
          bFound = true;
        }
      }
      if(bFound == true) {
        return;
      }
    }

    if(m_GCMapFTLayer != null) {
      bool bFound = false;
      lock(m_GCMapFTLayer) {
        Int64 lRes = (Int64)(IntPtr)pObj;
        if(m_GCMapFTLayer.Contains(lRes)) {
          int nIndex = m_GCMapFTLayer.IndexOf(lRes);
          m_GCMapFTLayer.RemoveAt(nIndex);
          bFound = true;
        }
      }
      if(bFound == true) {
        return;
      }
    }

    if(m_GCMapFTFeature != null) {
      bool bFound = false;
      lock(m_GCMapFTFeature) {
        Int64 iRes = (Int64)(IntPtr)pObj;
        if(m_GCMapFTFeature.Contains(iRes)) {
          int nIndex = m_GCMapFTFeature.IndexOf(iRes);
          m_GCMapFTFeature.RemoveAt(nIndex);
          bFound = true;
        }
      }
      if(bFound == true) {
        return;
      }
    }

    if(m_GCMapFTGeom != null) {
      lock(m_GCMapFTGeom) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(m_GCMapFTGeom.ContainsKey(lPointer))
          m_GCMapFTGeom.Remove(lPointer);
      }
    }
  }

  /// <summary>
  /// Records the address with no UnlockXObject call and no cleaner thread.
  /// </summary>
  public static unsafe void AddToGCMapGeneric(void* pObj) {
    lock(m_GCMapInitLock)
    if(m_GCMapGeneric == null) {
      m_GCMapGeneric = new Dictionary<Int64, int>();
    }

    if(m_GCMapGeneric != null) {
      lock(m_GCMapGeneric) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(!m_GCMapGeneric.ContainsKey(lPointer))
          m_GCMapGeneric.Add(lPointer, 0);
      }
    }
  }

  /// <summary>
  /// Returns false before the first AddToGCMapGeneric call, since the store does not yet exist.
  /// </summary>
  public static unsafe bool LookupGCMapGeneric(void* pObj) {

    if(m_GCMapGeneric == null)
      return false;
    lock(m_GCMapGeneric) {
      return m_GCMapGeneric.ContainsKey((long)(IntPtr)pObj);
    }
  }

  public static unsafe void RemoveFromGCMapGeneric(void* pObj) {
    if(m_GCMapGeneric != null) {
      lock(m_GCMapGeneric) {
        Int64 lPointer = (Int64)(IntPtr)pObj;
        if(m_GCMapGeneric.ContainsKey(lPointer))
          m_GCMapGeneric.Remove(lPointer);
      }
    }
  }

  /// <summary>
  /// True when LicenseManager reports design time or the current process is named "devenv". Each
  /// read queries the current process.
  /// </summary>
  public static bool DesignMode {
    get {
      if(System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime)
        return true;

      if(System.Diagnostics.Process.GetCurrentProcess().ProcessName == "devenv")
        return true;

      return false;
    }
  }

  /// <summary>
  /// Turning a flag off ends the running thread within about a second. Turning it back on starts no
  /// thread, since threads start only when stores are first created.
  /// </summary>
  public static bool EnableAutoGCMapSC {
    get { return m_bEnableAutoGCMapSC; }
    set { m_bEnableAutoGCMapSC = value; }
  }

  public static bool EnableAutoGCMapVC {
    get { return m_bEnableAutoGCMapVC; }
    set { m_bEnableAutoGCMapVC = value; }
  }

  public static bool EnableAutoGCMapFT {
    get { return m_bEnableAutoGCMapFT; }
    set { m_bEnableAutoGCMapFT = value; }
  }

  /// <summary>
  /// The loop counts seconds since the last clean. Above 1 GiB and more than 10 seconds on, it
  /// cleans at once and shrinks the interval by one toward the base value. Otherwise it cleans once
  /// the counter passes the interval. For example, at 500 MB the first clean comes at count 31, the
  /// interval becomes 31, and the next clean comes at count 32.
  /// </summary>
  static void CleanGCMapSCThread() {
    long lMemoryUsage = 0;
    int nGCInterval = m_nDefaultAutoCleanGCMapTime;
    int nTimerCount = 0;
    while(m_bStopGCMapSCThread == false) {
      using(Process process = System.Diagnostics.Process.GetCurrentProcess())
        lMemoryUsage = process.PrivateMemorySize64;

      if(m_bEnableAutoGCMapSC == false) {
        // Sets its own stop flag before returning, so the flag shows that the thread has ended.
        m_bStopGCMapSCThread = true;
        return;
      }

      // 1073741824 is 2^30 bytes, or 1 GiB, and the counter must pass 10 so cleans under memory
      // pressure come at most about every 11 seconds.
      if(lMemoryUsage > 1073741824L && nTimerCount > 10) {
        CleanGCMapSC();
        nTimerCount = 0;
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime)
          nGCInterval--;
        else
          nGCInterval = m_nDefaultAutoCleanGCMapTime;
      } else if(nTimerCount > nGCInterval) {
        // The interval grows only while memory is below 1 GiB. At exactly 1073741824 bytes,
        // neither test passes and the interval stays the same.
        if(lMemoryUsage < 1073741824L)
          nGCInterval++;
        // Caps the interval at ten times the base, 300 iterations.
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime * 10)
          nGCInterval = m_nDefaultAutoCleanGCMapTime * 10;
        CleanGCMapSC();
        nTimerCount = 0;
      }

      Thread.Sleep(1000);
      nTimerCount++;
    }
  }

  /// <summary>
  /// Same adaptive schedule as CleanGCMapSCThread, applied to the VC stores through CleanGCMapVC.
  /// </summary>
  static void CleanGCMapVCThread() {
    long lMemoryUsage = 0;
    int nGCInterval = m_nDefaultAutoCleanGCMapTime;
    int nTimerCount = 0;
    while(m_bStopGCMapVCThread == false) {
      using(Process process = System.Diagnostics.Process.GetCurrentProcess())
        lMemoryUsage = process.PrivateMemorySize64;

      if(m_bEnableAutoGCMapVC == false) {
        m_bStopGCMapVCThread = true;
        return;
      }

      if(lMemoryUsage > 1073741824L && nTimerCount > 10) {
        CleanGCMapVC();
        nTimerCount = 0;
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime)
          nGCInterval--;
        else
          nGCInterval = m_nDefaultAutoCleanGCMapTime;
      } else if(nTimerCount > nGCInterval) {
        if(lMemoryUsage < 1073741824L)
          nGCInterval++;
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime * 10)
          nGCInterval = m_nDefaultAutoCleanGCMapTime * 10;
        CleanGCMapVC();
        nTimerCount = 0;
      }

      Thread.Sleep(1000);
      nTimerCount++;
    }
  }

  /// <summary>
  /// Same adaptive schedule as CleanGCMapSCThread, applied to the FT stores through CleanGCMapFT.
  /// </summary>
  static void CleanGCMapFTThread() {
    long lMemoryUsage = 0;
    int nGCInterval = m_nDefaultAutoCleanGCMapTime;
    int nTimerCount = 0;
    while(m_bStopGCMapFTThread == false) {
      using(Process process = System.Diagnostics.Process.GetCurrentProcess())
        lMemoryUsage = process.PrivateMemorySize64;
      if(m_bEnableAutoGCMapFT == false) {
        m_bStopGCMapFTThread = true;
        return;
      }

      if(lMemoryUsage > 1073741824L && nTimerCount > 10) {
        CleanGCMapFT();
        nTimerCount = 0;
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime)
          nGCInterval--;
        else
          nGCInterval = m_nDefaultAutoCleanGCMapTime;
      } else if(nTimerCount > nGCInterval) {
        if(lMemoryUsage < 1073741824L)
          nGCInterval++;
        if(nGCInterval > m_nDefaultAutoCleanGCMapTime * 10)
          nGCInterval = m_nDefaultAutoCleanGCMapTime * 10;
        CleanGCMapFT();
        nTimerCount = 0;
      }
      Thread.Sleep(1000);
      nTimerCount++;
    }
  }
}
}
