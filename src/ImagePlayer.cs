using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ImagePlayer : MonoBehaviour
{
    private ImageView imageView;
    private Button button;

    // this is the texture list that set in the Editor Inspector.
    public Texture2D[] textureList;

    /*===[ public modifiers ]=============================================*/
    // by default, we will auto load if play on awake.
    [SerializeField, HideInInspector]
    public bool playOnAwake = true;

    [HideInInspector]
    public string imagePath = string.Empty;

    // If the loop is false, it will stop on the last frame, or it will continued.
    [HideInInspector]
    public bool loop;

    // if the keepImageOnStop is false, it will clear the image on the gui, 
    // otherwise it will keep the last image. Default is true.
    [HideInInspector]
    public bool keepImageOnStop = true;

    [HideInInspector]
    public float timeBetweenFrames = 0.35f;

    // default target is the current texture that has attach with.
    [SerializeField, HideInInspector]
    private Texture2D savedTexture;

    void Awake()
    {
        imageView = this.GetComponent<ImageView>();
        button = this.GetComponent<Button>();
        if (imageView != null)
        {
            savedTexture = imageView.texture;
        }
        else if (button != null)
        {
            savedTexture = button.texture;
        }
        // play if needed
        if (playOnAwake)
        {
            Play();
        }

    }

    private Texture2D texture
    {
        set
        {
            if (imageView != null)
            {
                imageView.texture = value;
            }
            else if (button != null)
            {
                button.texture = value;
            }
        }
    }

    public static Texture2D[] TextureListFromPath(string imagePath)
    {
        if (imagePath == string.Empty)
        {
            return null;
        }

        List<Texture2D> list = new List<Texture2D>();

		int index = 1;
        while (true)
        {
			string path = imagePath + index;

            Texture2D image = Resources.Load(path) as Texture2D;

            if (image == null)
            {
                break;
            }
            else
            {
                list.Add(image);
                index++;
            }
        }

		if (list.Count > 0) {
			return list.ToArray ();
		}

		if (imagePath.Substring(imagePath.Length-1,1).Equals("1")){
			imagePath = imagePath.Substring(0,(imagePath.Length-1));
		}
		int index2 = 1;
		while (true)
		{
			string path = imagePath + index2;

			Texture2D image = Resources.Load(path) as Texture2D;

			if (image == null)
			{
				break;
			}
			else
			{
				list.Add(image);
				index2++;
			}
		}
		if (list.Count > 0) {
			return list.ToArray ();
		}

		return null;
	}
    
	// try to load the texture list if it did not set in the Inspector.
	private bool LoadTextureList()
    {
        if (textureList != null && textureList.Length > 0)
        {
            return true;
        }

        if (imagePath == null)
        {
            return false;
        }

        if (imagePath.Equals(string.Empty))
        {
            return false;
        }
        textureList = TextureListFromPath(imagePath);
        if (textureList != null && textureList.Length > 0)
        {
            return true;
        }
        return false;
    }

    public void Play()
    {
        if (LoadTextureList())
        {
            StartCoroutine("Playing");
        }
    }

    public IEnumerator PlayInCoroutine()
    {
        if (LoadTextureList())
        {
            yield return StartCoroutine("Playing");
        }
        else
        {
            yield return null;
        }
    }

    private IEnumerator Playing()
    {
        for (int currentIndex = 0, textureCount = textureList.Length;
                    currentIndex < textureCount || loop;
            currentIndex++)
        {
            texture = textureList[currentIndex % textureCount];
            yield return new WaitForSeconds(timeBetweenFrames);
        }

        Stop();
    }

    public void Stop()
    {
        if (textureList == null)
        {
            return;
        }
        StopCoroutine("Playing");

        if (!keepImageOnStop)
        {
            texture = savedTexture;
        }
    }
}
