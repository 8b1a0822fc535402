/*
 * Each method sets one loader property and returns the same loader, so setup can be chained, as in
 * loader.WithResUrl(url).WithOnComplete(cb). No value is checked, so a null is stored as given.
 */
using System;
using UnityEngine;

namespace Blaze.Framework.Loaders
{
    public static class AssetLoaderFluentExtension
    {
        public static AssetLoaderBase WithResUrl(this AssetLoaderBase loader, string resUrl)
        {
            loader.ResUrl = resUrl;
            return loader;
        }

        public static AssetLoaderBase WithAssetBundle(this AssetLoaderBase loader, AssetBundle value)
        {
            loader.AssetBundle = value;
            return loader;
        }

        public static AssetLoaderBase WithOnComplete(this AssetLoaderBase loader,
            Action<AssetLoaderBase> action)
        {
            loader.OnComplete = action;
            return loader;
        }
    }
}
