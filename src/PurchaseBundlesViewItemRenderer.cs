/*
 * Picks one of two child views for a store pack by its type. Exchange packs activate
 * exchangeRendererView and IAP packs activate bundleRendererView; in each case the other view is
 * hidden before the chosen one receives the same data. Packs of any other type change nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class PurchaseBundlesViewItemRenderer : BaseItemRenderer
{
    private enum RendererType
    {
        bundleRenderer,
        exchangeRenderer
    }

    public ExchangeItemRenderer exchangeRendererView;
    public BundleItemRenderer bundleRendererView;

    /// <summary>
    /// Remembered so OnDestroy knows which child was last shown.
    /// </summary>
    private RendererType rendererType;


    public override void SetData(object data)
    {
        if (((StorePack)data).type == StorePack.Type.exchange)
        {
            rendererType = RendererType.exchangeRenderer;
            SetDataForExchange(data);

        }
        else if (((StorePack)data).type == StorePack.Type.iap)
        {
            rendererType = RendererType.bundleRenderer;
            SetDataForBundle(data);
        }



    }

    private void SetDataForExchange(object data)
    {
        exchangeRendererView.gameObject.SetActive(true);
        bundleRendererView.gameObject.SetActive(false);
        exchangeRendererView.SetData(data);
    }

    private void SetDataForBundle(object data)
    {
        bundleRendererView.gameObject.SetActive(true);
        exchangeRendererView.gameObject.SetActive(false);
        bundleRendererView.SetData(data);
    }


    public override void OnDestroy()
    {
        base.OnDestroy();
        // Only the exchange child has OnDestroy forwarded here; this method does not call the
        // bundle child's OnDestroy.
        if (rendererType == RendererType.exchangeRenderer)
        {
            exchangeRendererView.OnDestroy();
        }
    }
}
