/*
 * Fades the camera image to grayscale and back by driving one shader float from per-frame
 * coroutines. GrayUp enables the component and raises the power to grayTopPoint. GrayDown lowers
 * it to 0 and disables the component, which also stops OnRenderImage from running. ReEnable picks
 * a direction from whether the component is enabled, and ResetEffect clears the effect at once;
 * isGray turns true only when GrayUp finishes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GrayScaleEffect : MonoBehaviour
{
    public static GrayScaleEffect Instance = null;
    public static bool isGray = false;

    [SerializeField] [Range(0,1)] float grayTopPoint;
    static float grayscalePower;
    [SerializeField] Shader grayShader;
    Material grayMaterial;
    [SerializeField] float graySpeed = 2;

	void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        grayMaterial = new Material(grayShader);
	}

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, grayMaterial);
    }

    public void ReEnable()
    {
        StopAllCoroutines();

        isGray = false;
        // Reverses from the current state: an enabled component counts as gray, so it starts at
        // the top and fades out.
        grayscalePower = enabled ? grayTopPoint : 0;

        StartCoroutine(enabled ? GrayDown() : GrayUp());
    }

    public void ResetEffect()
    {
        StopAllCoroutines();

        isGray = false;
        grayscalePower = 0;
        grayMaterial.SetFloat("_GrayscalePower", grayscalePower);
        enabled = false;
    }

    IEnumerator GrayUp()
    {
        enabled = true;
        while (grayscalePower < grayTopPoint)
        {
            grayMaterial.SetFloat("_GrayscalePower", grayscalePower);

            // With graySpeed 2 and grayTopPoint 0.8 the rise takes 0.4 s, about 24 frames at 60
            // fps.
            grayscalePower += graySpeed * Time.deltaTime;

            yield return null;
        }

        grayscalePower = grayTopPoint;
        grayMaterial.SetFloat("_GrayscalePower", grayscalePower);
        isGray = true;
    }

    IEnumerator GrayDown()
    {
        while(grayscalePower > 0)
        {
            grayMaterial.SetFloat("_GrayscalePower", grayscalePower);

            grayscalePower -= graySpeed * Time.deltaTime;

            yield return null;
        }

        grayscalePower = 0;
        grayMaterial.SetFloat("_GrayscalePower", grayscalePower);
        enabled = false;
    }
}
