using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Image manipulation.
  /// </summary>
  public class FpImageProcess
  {
    //
    // resize and stretch to square, crop long side as necessary
    //
    // image           = input image
    // outputWidth = required width of output image
    // returns             = the square image
    //
    public System.Drawing.Image SquareCrop(System.Drawing.Image img, int outputWidth)
    {
      bool bIsPortrait;
      // Integer percent of height over width. A square image (100) counts as portrait, so the Y
      // offset is 0.
      bIsPortrait = ((((100 * img.Height) / img.Width) >= 100));

      int cropX = 0;
      int cropY = 0;

      int cropSize;

      if (bIsPortrait)
      {
        cropSize = img.Width; // crop height lengths
        // The centred crop offset is floored. For a 300x500 image, cropY is 100 and the crop is
        // 300x300.
        cropY = ((img.Height - img.Width) / 2);
      }
      else
      {
        cropSize = img.Height; // land: crop width lengths
        cropX = ((img.Width - img.Height) / 2);
      }

      return Resize(img, cropX, cropY, cropSize, cropSize, outputWidth, outputWidth);
    }

    //
    // resize and crop to out size
    //
    // image           = input image
    // cropPercent      = percentage of original to crop (in width)
    // cropAspectPercent = percentage of crop to use in vertical
    // maxWidth       = required width of output image
    // returns         = the resized image, null if the arguments are invalid
    //
    public System.Drawing.Image Resize(System.Drawing.Image imgSource, int intCropPercent, int intCropAspectPercent, int intNewWidth)
    {
      // Invalid arguments give null instead of an exception. intCropAspectPercent is not range
      // checked.
      if (imgSource != null)
      {
        if (intCropPercent >= 0 && intCropPercent <= 100)
        {
          if (intNewWidth > 0)
          {
            int intImageWidth = imgSource.Width;
            int intImageHeight = imgSource.Height;

            // calc source dimensions
            int intCropXSize = ((intImageWidth * intCropPercent) / 100);
            // For example, width 1000 at 50% gives an X crop of 500. An aspect of 75% then gives a
            // Y crop of 375.
            int intCropYSize = ((intCropXSize * intCropAspectPercent) / 100);

            // calc crop offset
            int intCropXPos = ((intImageWidth - intCropXSize) / 2);
            // Becomes negative if the Y crop is taller than the image. DrawImage then reads
            // outside the source.
            int intCropYPos = ((intImageHeight - intCropYSize) / 2);

            // calc output size
            int intDestSizeX = intNewWidth;
            // The output keeps the crop aspect: a new width of 200 at 75% gives a height of 150.
            int intDestSizeY = ((intNewWidth * intCropAspectPercent) / 100);

            return Resize(imgSource, intCropXPos, intCropYPos, intCropXSize, intCropYSize, intDestSizeX, intDestSizeY);
          }
        }
      }

      return null;
    }

    //
    // image           = input image
    // cropXpos         = x pos (top left) of cropped area in source image
    // cropYpos   = y pos (top left) of crop in source image
    // cropXSize      = x size (in source image) of cropped area ...
    // cropYSize = y size (in source image) ...
    // destSizeX     = generated image's width
    // destSizeY = generated image's height
    // returns          = the generated image
    //
    public System.Drawing.Image Resize(System.Drawing.Image imgSource,
                 int cropXPos, int cropYPos, int cropXSize, int cropYSize,
                 int destSizeX, int destSizeY)
    {
      // Prepare a new 'blank' image
      Bitmap imgBmp = new Bitmap(destSizeX, destSizeY);

      // From this 'blank' image, get the graphic context
      Graphics imgGraph = Graphics.FromImage(imgBmp);

      // Copy the original image in the portion of the graphics
      // area specified by [destSizeX x destSizeY]

      imgGraph.DrawImage(imgSource,
      new Rectangle(0, 0, destSizeX, destSizeY),
      cropXPos,
      cropYPos,
      cropXSize,
      cropYSize,
      GraphicsUnit.Pixel);

      imgGraph.Dispose();

      return imgBmp;
    }

    public bool SaveImageToFile(string strPath, Image img, int qualityPercent)
    {
      if (img != null && (qualityPercent >= 0 && qualityPercent <= 100))
      {
        // jpeg image codec
        ImageCodecInfo[] jpegEncoders = ImageCodecInfo.GetImageEncoders();
        EncoderParameters encoderParameters = new EncoderParameters(1);

        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, qualityPercent);

        // Returns true once Save returns. Save failures throw rather than return false.
        img.Save(strPath, jpegEncoders[1], encoderParameters);

        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Save an image to a byte array.
    /// </summary>
    /// <param name="img">the Image</param>
    /// <param name="qualityPercent">the compression percentage (0 to 100)</param>
    public byte[] SaveImageToBytes(Image img, int qualityPercent)
    {
      if (img != null && (qualityPercent >= 0 && qualityPercent <= 100))
      {
        // jpeg image codec
        ImageCodecInfo[] jpegEncoders = ImageCodecInfo.GetImageEncoders();
        EncoderParameters encoderParameters = new EncoderParameters(1);

        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, qualityPercent);

        MemoryStream oMs = new MemoryStream();

        img.Save(oMs, jpegEncoders[1], encoderParameters);

        return oMs.ToArray();
      }

      return null;
    }

    /// <summary>
    /// Returns null when the bytes are not a readable image. The stream is left open because a
    /// Bitmap built from a stream needs that stream for its lifetime.
    /// </summary>
    public Image GetImageFromBytes(byte[] byt)
    {
      try
      {
        MemoryStream oMs = new MemoryStream(byt);

        Image oImg = new Bitmap(oMs);

        return oImg;
      }
      catch (Exception)
      {
        return null;
      }
    }
  }
}
