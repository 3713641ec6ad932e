using System;

/// <summary>
/// Holds per-layer sizes and scales for point-cloud data, where each layer is half the size of the
/// one before it.
/// </summary>
public sealed class PointCloudLayerSet
{
private Document document;
private SourceRecord context;
private BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData processingData;
private double[] layerScales;
private double[] layerSizes;
private CacheEntry[] layers;
public Matrix4x4 Factory;
private readonly string sourceName;

public PointCloudLayerSet(BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData pointCloudProcessingData, Document dtgObject, SourceRecord outputSpecification)
  {
this.SetDocument(dtgObject);
this.SetContext(outputSpecification);
this.SetProcessingData(pointCloudProcessingData);
this.Factory = Matrix4x4.Identity();
this.InitializeLayers();
  }

public PointCloudLayerSet(BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData pointCloudProcessingData, Document dtgObject, SourceRecord outputSpecification, Matrix4x4 manager)
  {
this.SetDocument(dtgObject);
this.SetContext(outputSpecification);
this.SetProcessingData(pointCloudProcessingData);
this.Factory = manager;
this.InitializeLayers();
  }

/// <summary>
/// Leaves the document and context unset, so GetSourceName falls back to the key.
/// </summary>
public PointCloudLayerSet(BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData pointCloudProcessingData, string key)
  {
this.sourceName = key;
this.SetProcessingData(pointCloudProcessingData);
this.InitializeLayers();
  }

public Document GetDocument()
  {
return this.document;
  }

private void SetDocument(Document document)
  {
this.document = document;
  }

public SourceRecord GetContext()
  {
return this.context;
  }

private void SetContext(SourceRecord context)
  {
this.context = context;
  }

public BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData GetProcessingData()
  {
return this.processingData;
  }

private void SetProcessingData(BimServer.Rendering.PointClouds.Contracts.PointCloudProcessingData pointCloudProcessingData)
  {
this.processingData = pointCloudProcessingData;
  }

public double[] GetLayerScales()
  {
return this.layerScales;
  }

private void SetLayerScales(double[] scales)
  {
this.layerScales = scales;
  }

public double[] GetLayerSizes()
  {
return this.layerSizes;
  }

private void SetLayerSizes(double[] sizes)
  {
this.layerSizes = sizes;
  }

public CacheEntry[] GetLayers()
  {
return this.layers;
  }

public void SetLayers(CacheEntry[] layers)
  {
this.layers = layers;
  }

public string GetSourceName()
  {
bool flag = this.GetContext() != null;
string result;
if (flag)
    {
result = this.GetContext().GetTitle();
    }
else
    {
bool flag2 = this.sourceName != null;
if (flag2)
      {
result = this.sourceName;
      }
else
      {
result = null;
      }
    }

return result;
  }

private void InitializeLayers()
  {
// Zero layers gives empty arrays.
double[] array = new double[this.GetProcessingData().NumberOfLayers];
this.SetLayerSizes(array);
double[] array2 = new double[this.GetProcessingData().NumberOfLayers];
this.SetLayerScales(array2);
for (int i = 0; i < this.GetProcessingData().NumberOfLayers; i++)
    {
// With Step equal to 1.0, the sizes run 1, 0.5, 0.25 and so on, and each scale is the size divided
// by 65536. For layer 0 the scale is 1/65536.
this.GetLayerSizes()[i] = this.GetProcessingData().Step / Math.Pow(2.0, (double)i);
this.GetLayerScales()[i] = this.GetLayerSizes()[i] / 65536.0;
    }
  }
}
