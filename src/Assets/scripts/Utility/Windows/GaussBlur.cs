/*
 * A camera image effect that blurs what the camera renders, or passes it through unchanged when
 * the shared static m_bBlur is false or no shader is found. The blur down-samples the frame, then
 * runs a horizontal and a vertical shader pass once per iteration. Settings travel through the
 * static ChangeValue fields: Start, OnValidate and SetParemeters write them, and Update copies
 * them back into the instance fields each frame during play. That way code holding no reference,
 * such as CShaderViewCanvas, can change the iteration count.
 */
using UnityEngine;

/// <summary>
/// 仿原生模糊掃描線
/// </summary>
[ExecuteInEditMode] //在其他地方植入該特效指令碼後，該特效可以在編輯顯示
[AddComponentMenu("Script/ImageEffect10")] //要顯示在命令選單中該特效指令碼的連結
public class GaussBlur : MonoBehaviour
{
    //需要模糊化的Shader
    [SerializeField]
    public Shader m_CurShader;
    
    /// <summary>
    /// Used to look up the shader when m_CurShader is not assigned.
    /// </summary>
    private string ShaderName = "Custom/GaussianBlur";
    //取樣間隔距離
    [Tooltip("[取樣間隔距離] 數字越大, 取樣數量越小, 執行速度越快")]
    [Range(0, 6)]
    public int DownSampleNum = 2;
    //模糊擴散程度
    [Range(0.0f, 20.0f)]
    [Tooltip("[模糊擴散程度] 相鄰像素之間距離, 數字越大失真程度越大, 也越模糊")]
    public float BlurSpreadSize = 3.0f;
    //迭代次數
    [Tooltip("[迭代次數] 數字越大越模糊, 但是效能越差")]
    [Range(0, 8)]
    public int BlurIterations = 3;

    /// <summary>
    /// Static, so setting it affects every GaussBlur instance at once.
    /// </summary>
    public static bool m_bBlur = false;

    //實際執行的Shader
    [SerializeField]
    private Material CurMaterial;

    /// <summary>
    /// ChangeValue1 carries the down-sample, ChangeValue2 the spread and ChangeValue3 the
    /// iterations; Update copies them into the instance fields while playing.
    /// </summary>
    public static int ChangeValue1;
    public static float ChangeValue2;
    public static int ChangeValue3;

    //需要模糊化的Shader
    Shader _CurShader
    {
        get
        {
            if (m_CurShader == null)
            {
                m_CurShader = Shader.Find(ShaderName);
            }

            return m_CurShader;
        }
    }

    Material material
    {
        get
        {
            if (CurMaterial == null)
            {
                // Created on first use from the resolved shader and hidden from the scene and from
                // saving.
                CurMaterial = new Material(_CurShader);
                CurMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return CurMaterial;
        }
    }

    void Start()
    {
        // Seeds the statics from inspector values; a later SetParemeters call or static write
        // replaces them.
        ChangeValue1 = DownSampleNum;
        ChangeValue2 = BlurSpreadSize;
        ChangeValue3 = BlurIterations;

        // Without image effect support the component turns itself off and clears the shared blur
        // flag for every instance.
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            m_bBlur = false;
            return;
        }
    }

    /// <summary>
    /// Writes both the statics and the instance fields, so the values hold even before the next
    /// Update copies the statics back.
    /// </summary>
    public void SetParemeters(int iSamples, int iIterations, float fSize)
    {
        ChangeValue1 = iSamples;
        ChangeValue2 = fSize;
        ChangeValue3 = iIterations;

        DownSampleNum = iSamples;
        BlurSpreadSize = fSize;
        BlurIterations = iIterations;
    }


    /// 執行畫面合成時會被呼叫的過程.實現這個函式,可以抓到來源的圖產生效果.
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (_CurShader != null)
        {
            if (m_bBlur)
            {
                // With DownSampleNum 2, texScale is 1/4, so a spread of 3 gives a shader offset of
                // 0.75.
                float texScale = 1.0f / (1.0f * (1 << DownSampleNum)); //DownSample從2開始*2組合
                material.SetFloat("_DownSampleValue", BlurSpreadSize * texScale);
                sourceTexture.filterMode = FilterMode.Bilinear;

                //一開始先降低基礎取樣為sourceTex的1/(2^2)=1/4
                var rtW = sourceTexture.width >> DownSampleNum;
                var rtH = sourceTexture.height >> DownSampleNum;

                //創造一張暫時的RenderTex MyRT
                RenderTexture MyRT = RenderTexture.GetTemporary(rtW, rtH, 0, sourceTexture.format);
                //bilinear模式下，texel會以interpolation方式從sourceTex延伸到整個MyRT
                MyRT.filterMode = FilterMode.Bilinear;
                
                //先讓畫面以1/4降低解析度疊合作為基底MyRT => 1. MyRT = sourceTex[0]
                Graphics.Blit(sourceTexture, MyRT, material, 0);

                //模糊化迭代處理
                //要疊加幾次畫面
                for (int i = 0; i < BlurIterations; i++)
                {
                    //逐漸增加模糊程度
                    // * 1.0f 是為了將int變成float
                    float iterationOffs = (i * 1.0f);
                    //會改shader中的"_DownSampleValue"
                    material.SetFloat("_DownSampleValue", BlurSpreadSize * texScale + iterationOffs);
                    //從 sourceTex 貼圖到 RT 貼圖
                    //創造暫時繼續處理的貼圖
                    RenderTexture temp = RenderTexture.GetTemporary(rtW, rtH, 0, sourceTexture.format);
                    // for水平模糊
                    //用 SourceTex 做為主要資訊，將貼圖用水平編譯器(shader 貼圖儲存位置(already 0))，
                    //再以碼表儲存，再讓source = 目標碼表
                    Graphics.Blit(MyRT, temp, material, 1);
                    // Each temporary is released as soon as its content has been copied on, so
                    // only one or two are held at a time.
                    RenderTexture.ReleaseTemporary(MyRT);
                    MyRT = temp;

                    //創造暫時繼續處理的貼圖
                    temp = RenderTexture.GetTemporary(rtW, rtH, 0, sourceTexture.format);
                    //for 垂直模糊
                    //用 SourceTex 做為主要資訊，將貼圖用垂直編譯器(shader 貼圖儲存位置(already 1))，
                    //再以碼表儲存，再讓source = 目標碼表
                    Graphics.Blit(MyRT, temp, CurMaterial, 2);
                    RenderTexture.ReleaseTemporary(MyRT);
                    MyRT = temp;
                }

                //目前sourceTexture就是使用的RT暫時貼圖模糊化烘焙完成的東西了

                //從 sourceTex 貼圖到 Result RT貼圖(原見shader GrabPass 中的"_Result"id)
                Graphics.Blit(MyRT, destTexture);
                //結束技術
                RenderTexture.ReleaseTemporary(MyRT);
            }
            else
            {
                //canvas
                //最後再複製回Dest內 FPG Texture
                Graphics.Blit(sourceTexture, destTexture);
            }
        }
        else
        {
            //canvas
            //最後再複製回Dest內 FPG Texture
            Graphics.Blit(sourceTexture, destTexture);
        }


    }

    void OnValidate()
    {
        // Keeps the statics in step with inspector edits, which Update would otherwise overwrite
        // during play.
        ChangeValue1 = DownSampleNum;
        ChangeValue2 = BlurSpreadSize;
        ChangeValue3 = BlurIterations;
    }

    void Update()
    {
        // Outside play mode the inspector fields stay the source of the settings.
        if (Application.isPlaying == false)
        {
            return;
        }

        DownSampleNum = ChangeValue1;
        BlurSpreadSize = ChangeValue2;
        BlurIterations = ChangeValue3;
    }
}
