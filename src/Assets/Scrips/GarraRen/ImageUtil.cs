/*
 * Resizes a texture by one factor on both axes with bilinear sampling, reading each target pixel
 * from the source pixels around its back-projected position. It works on the CPU through GetPixel
 * and SetPixel, so the source must be readable. The new texture is returned without Apply, leaving
 * the upload to the caller.
 */
using UnityEngine;
namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// 图片处理
    /// </summary>
    public class ImageUtil
    {
        //等比例放大
        public static Texture2D ScaleImage(Texture2D sourceTextureIn, float scaleIn)
        {
            // Factors of 0.1 or less give null, which also rules out division by zero below.
            if (scaleIn <= 0.1f)
                return null;
            // 获取原图像的宽高
            int width = sourceTextureIn.width;
            int height = sourceTextureIn.height;

            // 计算目标图像的宽高
            int targetWidth = (int)(width * scaleIn);
            int targetHeight = (int)(height * scaleIn);

            // 创建一个新的纹理
            Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);
            result.wrapMode = TextureWrapMode.Clamp;
            result.filterMode = FilterMode.Bilinear;

            // 设置目标图像的缩放比例
            float xRatio = 1 / scaleIn;
            float yRatio = xRatio;

            // 双线性插值放大图像
            for (int y = 0; y < targetHeight; y++)
            {
                for (int x = 0; x < targetWidth; x++)
                {
                    // Target pixel 3 at factor 2 maps to source 1.5, mixing source pixels 1 and 2
                    // equally.
                    float sourceX = x * xRatio;
                    float sourceY = y * yRatio;

                    int x1 = Mathf.FloorToInt(sourceX);
                    // For an integral source coordinate, floor equals ceil and the weight is 0, so
                    // the pixel is copied as is. Past the last source pixel the edge pixel is used.
                    int x2 = Mathf.Min(Mathf.CeilToInt(sourceX), width - 1);
                    int y1 = Mathf.FloorToInt(sourceY);
                    int y2 = Mathf.Min(Mathf.CeilToInt(sourceY), height - 1);

                    Color topLeft = sourceTextureIn.GetPixel(x1, y1);
                    Color topRight = sourceTextureIn.GetPixel(x2, y1);
                    Color bottomLeft = sourceTextureIn.GetPixel(x1, y2);
                    Color bottomRight = sourceTextureIn.GetPixel(x2, y2);

                    float xWeight = sourceX - x1;
                    float yWeight = sourceY - y1;

                    Color color = Color.Lerp(
                        Color.Lerp(topLeft, topRight, xWeight),
                        Color.Lerp(bottomLeft, bottomRight, xWeight),
                        yWeight
                    );

                    result.SetPixel(x, y, color);
                }
            }
            return result;
        }
    }
}
