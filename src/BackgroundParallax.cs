/*
 * Builds three horizontally scrolling background layers at Start. Each assigned sprite or object
 * is moved under a new container and cloned edge to edge to its right. The clones continue until
 * their summed width reaches Screen.width / 100. Update slides each container left at its own
 * speed. When a container passes minus one tile width, Update jumps it right by exactly one tile,
 * so the loop looks seamless. RunParallax and StopParallax only toggle that movement.
 */
using UnityEngine;

public class BackgroundParallax : MonoBehaviour {

    public tk2dBaseSprite backSpriteToRepeat;
    public tk2dBaseSprite middleSpriteToRepeat;
    public GameObject frontObjectToRepeat;

    /// <summary>
    /// World units per second; Start negates them so every layer moves left.
    /// </summary>
    public float backSpriteMoveSpeed = 0.8f;
    public float middleSpriteMoveSpeed = 1.2f;
    public float frontSpriteMoveSpeed = 2.0f; // for the GameObject

    // private
    Vector3 backMoveVector;
    Vector3 middleMoveVector;
    Vector3 frontMoveVector;

    float backSpriteWorldWidth;
    float middleSpriteWorldWidth;
    float frontSpriteWorldWidth;


    GameObject backSprites;
    GameObject middleSprites;
    GameObject frontSprites;

    /// <summary>
    /// Set true in Start, so layers scroll from the first frame unless StopParallax is called.
    /// </summary>
    bool doUpdate;

    // Use this for initialization
    void Start() {

        doUpdate = true;

        // set up vectors
        backMoveVector = new Vector3(-backSpriteMoveSpeed, 0, 0);
        middleMoveVector = new Vector3(-middleSpriteMoveSpeed, 0, 0);
        frontMoveVector = new Vector3(-frontSpriteMoveSpeed, 0, 0);

        // temp values 
        float spriteWidth = 0;
        float currentTotalLength = 0;
        float currentTotalWorldLength = 0;

        // begin BACK 
        // create container
        backSprites = new GameObject();
        backSprites.transform.name = "Back Parallax";
        backSprites.transform.parent = this.gameObject.transform;

        // set up parent
        if (backSpriteToRepeat != null)
        {
            backSpriteToRepeat.gameObject.transform.parent = backSprites.transform;
            // Local bounds width times scale is used only to count copies; the renderer's world
            // width spaces them and drives the reset in Update.
            spriteWidth = backSpriteToRepeat.GetBounds().size.x * backSpriteToRepeat.scale.x;
            backSpriteWorldWidth = backSpriteToRepeat.renderer.bounds.size.x;

            // repeat sprites
            currentTotalLength = 0;
            currentTotalWorldLength = 0;
            // Example: a 1280-pixel-wide screen gives 12.8, and a width of 5 loops three times (5,
            // 10, 15), giving three clones plus the original. A width of zero or less never
            // reaches the limit.
            while (currentTotalLength < Screen.width / 100f)
            {
                currentTotalLength += spriteWidth;
                currentTotalWorldLength += backSpriteWorldWidth;

                // Each clone sits one more world width to the right of the original, with no
                // rotation.
                tk2dBaseSprite newSprite =
                    (Instantiate(backSpriteToRepeat, backSpriteToRepeat.transform.position + new Vector3(currentTotalWorldLength, 0, 0),
                    Quaternion.identity) as tk2dBaseSprite);

                newSprite.gameObject.transform.parent = backSprites.transform;

            }
        }




        // begin MIDDLE 
        // create container
        middleSprites = new GameObject();
        middleSprites.transform.name = "Middle Parallax";
        middleSprites.transform.parent = this.gameObject.transform;

        // set up parent
        if (middleSpriteToRepeat != null)
        {
            middleSpriteToRepeat.gameObject.transform.parent = middleSprites.transform;
            spriteWidth = middleSpriteToRepeat.GetBounds().size.x * middleSpriteToRepeat.scale.x;
            middleSpriteWorldWidth = middleSpriteToRepeat.renderer.bounds.size.x;

            // repeat sprites
            currentTotalLength = 0;
            currentTotalWorldLength = 0;
            while (currentTotalLength < Screen.width / 100f)
            {
                currentTotalLength += spriteWidth;
                currentTotalWorldLength += middleSpriteWorldWidth;

                tk2dBaseSprite newSprite =
                    (Instantiate(middleSpriteToRepeat, middleSpriteToRepeat.transform.position + new Vector3(currentTotalWorldLength, 0, 0),
                    Quaternion.identity) as tk2dBaseSprite);

                newSprite.gameObject.transform.parent = middleSprites.transform;
            }
        }


        // begin Objects (front) 
        // create container
        frontSprites = new GameObject();
        frontSprites.transform.name = "Front Parallax";
        frontSprites.transform.parent = this.gameObject.transform;

        // set up parent
        if (frontObjectToRepeat != null)
        {
            frontObjectToRepeat.transform.parent = frontSprites.transform;

            // The front object must carry a tk2dBaseSprite component, because its bounds and scale
            // set the copy count.
            tk2dBaseSprite frontSprite = frontObjectToRepeat.GetComponent<tk2dBaseSprite>();
            spriteWidth = frontSprite.GetBounds().size.x * frontSprite.scale.x;
            frontSpriteWorldWidth = frontObjectToRepeat.renderer.bounds.size.x;

            // repeat sprites
            currentTotalLength = 0;
            currentTotalWorldLength = 0;
            while (currentTotalLength < Screen.width / 100f)
            {
                currentTotalLength += spriteWidth;
                currentTotalWorldLength += frontSpriteWorldWidth;

                GameObject newSprite =
                    (Instantiate(frontObjectToRepeat, frontObjectToRepeat.transform.position + new Vector3(currentTotalWorldLength, 0, 0),
                    Quaternion.identity) as GameObject);

                newSprite.transform.parent = frontSprites.transform;

            }
        }

    }

    void Update()
    {
        if (!doUpdate)
            return;

        // Scaling by Time.deltaTime keeps the speed the same at any frame rate.
        backSprites.transform.localPosition += backMoveVector * Time.deltaTime;
        middleSprites.transform.localPosition += middleMoveVector * Time.deltaTime;
        frontSprites.transform.localPosition += frontMoveVector * Time.deltaTime;

        // apply background moving and resetting
        if (backSprites.transform.position.x < -backSpriteWorldWidth)
        {
            backSprites.transform.position += new Vector3(backSpriteWorldWidth, 0, 0);
        }

        if (middleSprites.transform.position.x < -middleSpriteWorldWidth)
        {
            middleSprites.transform.position += new Vector3(middleSpriteWorldWidth, 0, 0);
        }

        if (frontSprites.transform.position.x < -frontSpriteWorldWidth)
        {
            frontSprites.transform.position += new Vector3(frontSpriteWorldWidth, 0, 0);
        }

    }


    public void RunParallax()
    {
        doUpdate = true;
    }

    public void StopParallax()
    {
        doUpdate = false;
    }


}
