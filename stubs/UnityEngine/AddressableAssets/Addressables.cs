// Stand-in for UnityEngine.AddressableAssets (Addressables, AssetReference) over the JSON AssetStore (plain headless engine, not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly Dictionary<object, AsyncOp> byResult = new Dictionary<object, AsyncOp>();

        // The asset under key, loaded from the assets folder in a later frame; an unknown key or a
        // type mismatch fails the handle (Status Failed, Completed still raised).
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            AsyncOp op = null;
            op = new AsyncOp(() =>
            {
                var a = AssetStore.Load(key as string ?? (key as AssetReference)?.RuntimeKey as string ?? key?.ToString());
                if (!(a is TObject)) throw new InvalidKeyException(key, typeof(TObject));
                byResult[a] = op;
                return a;
            });
            return new AsyncOperationHandle<TObject>(op);
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (!handle.IsValid()) { Debug.LogError("Addressables.Release: invalid operation handle"); return; }
            handle.op.released = true;
        }

        // Releases the operation whose result (or instance) this is.
        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null || !byResult.TryGetValue(instance, out var op)) return false;
            byResult.Remove(instance);
            op.released = true;
            return true;
        }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type) : base("No " + type.Name + " asset with key '" + key + "'") { }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] string m_AssetGUID = "";
        public AssetReference() { }
        public AssetReference(string guid) { m_AssetGUID = guid; }
        public virtual object RuntimeKey => m_AssetGUID;

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            return Addressables.LoadAssetAsync<TObject>(RuntimeKey);
        }

        public virtual void ReleaseInstance(GameObject obj) { Addressables.ReleaseInstance(obj); }
        public override string ToString() { return "[" + m_AssetGUID + "]"; }
    }
}
