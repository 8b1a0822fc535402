/*
 * Hands each JSON string received by FromSdk to the Lua function FenraliaSdk_FromSdk of the table
 * given to Init, which must run first; Awake attaches a FenraliaSdk component.
 */
using System;
using Fenralia.Sdk;
using UnityEngine;
using XLua;

public class FenraliaSdkListener : MonoBehaviour {
    private LuaTable mSdkInterface = null;
    public FenraliaSdk FenraliaSdk;

    public void FromSdk(string json) {
        mSdkInterface.Get<LuaFunction>("FenraliaSdk_FromSdk").Action(mSdkInterface, json);
    }

    public void Init(LuaTable sdkInterface) {
        mSdkInterface = sdkInterface;
    }

    private void Awake() {
        FenraliaSdk = gameObject.AddComponent<FenraliaSdk>();
    }

    private void OnDestroy() {
        mSdkInterface = null;
    }
}
