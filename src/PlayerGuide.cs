using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CardGame;
//This Player Class will handle movement and more for the player.
public class PlayerGuide : MonoBehaviour
{
    //Private list that will hold a players movement
    private List<Vector3> Movements = new List<Vector3>();
    private List<Vector3> OriginalMovements = new List<Vector3>();
    //Private list that will hold the block placers for the given move
    private List<GameObject> BlockMarkers = new List<GameObject>();
    //Private list that will hold movement blocks that player travels on
    private List<GameObject> MovementBlocks = new List<GameObject>();
    //Private list that will hold place holder blockers 
    private List<GameObject> PlaceHolderBlocks = new List<GameObject>();
    //This is the game menager for the scene
    public GameManager gameManager;
    //Private game object that references the world collider
    private GameObject worldCollider;
    //This is a reference to the player object and the mesh
    public GameObject player, playerMesh;
    //Boolean to keep track of player velocity
    private bool makingPlayerFall = false;
    //This game object is ued to make the arows for the movements on the screen
    public GameObject movementController;
    //These arrows will be used to place the UI over the blocks
    public GameObject activeBlockPathObject, invaildBlockPathObject, ArrowBlockPathObject;
    //A reference to the camera
    public Camera cam;
    //A reference to the player speed
    public float movementSpeed = 1f;
    //A reference to the fall amount the player can fall 
    public int playFallAmount = 20;
    //This is a transform that is holds the spawn point
    public GameObject spawnPoint;
    //This is the place holder block thats spawns under the player 
    public GameObject PlaceHolderCube;
    //This controls the animation speed off walking, lower it slower, raise it faster
    public float animationSpeed = 1;
    //This boolean determines if the guide hit an exit
    private bool HitExit = true;
    //This float will be used to adjust the player
    private float guideY = 1;
    //This list will contain the rotation of the players 
    public List<Vector3> rotationForPlayerMovements = new List<Vector3>();
    //This is used to determine if a player is moving
    public bool playerIsMoving;
    //This is a public variable to stop a player while a stage change is happening
    public bool stopPlayer = false;
    //This is will determine if the player stumbled during check
    private bool Stumbled = false;
    // This detemines if the player is out
    private bool GuideOut = false;
    //this boolean determines if the player had moved to the next location
    public bool GuideMoved = false;
    //this boolean will let us know if the player fell 
    public bool PlayerFell = false;
    //This boolean will let us know which exit was reached
    private bool IsLeftPortalExit = false;
    //This boolean will let us know the given movement types
    private bool isSturdy, canJump, canClimb;
    public bool move;
    public enum Actions{
        actWalk,
        actJump,
        actClimb,
    }
    //This enum will help determine the given movement direction from the mouvent conttoller
    public enum MouseDirections{
        Top,
        Bottom,
        Left,
        Right,
        None
    }
    //This enum will help determine the step player is on in the turn
    public enum TurnStages{
        CardPick,
        RoationPick,
        FlipPick,
        EndTurn
    }
    //This variable will store current type a player is currently on
    public TurnStages currentStage;
    //This stores the last mouse direction that was picked
    private MouseDirections lastDir;
    //this is a species adition for the animation on the walking
    private Animator playerAnimation;
    public bool newLevelLoad = false;
    public bool atExitPortal;
    // Start is called before the first frame update
    public void Start()
    {
        worldCollider = gameManager.worldCollider;
    }
    //This is a boot method to that will boot up the player controller for primary use.
    public void Init(GameManager gm, Camera c)
    {
        //We are going to start off by bootiing up the camera
        cam = c;
        //We are also going to boot up the game manager
        gameManager = gm;
        //We are going to deterimine the current block we are on to start off and then set the spawn to the current block at the start off the game level.
        RaycastHit hit;
        Physics.Raycast(new Ray(transform.position, transform.TransformDirection(Vector3.down)),out hit, 100f);
        //We have now set the start to the block under the player so if it falls it will respwnd on top of the block 
        spawnPoint = hit.transform.gameObject;
        playerAnimation = playerMesh.GetComponent<Animator>();
        playerAnimation.speed = animationSpeed;
    }
    public void Update()
    {
        if (!playerIsMoving && !GuideOut && !makingPlayerFall && !atExitPortal)
        {
            CheckForFloor();
        }
        if(newLevelLoad) {
            Respawn();
            newLevelLoad = false;
        }
    }
    /*This method is going to be used when creatign the movement for the game manager, after movement creation,
     the game and then start process and let the player move to the next stage.*/
    public IEnumerator CreateMovement(List<Direction> moves, bool Jump, bool Sturdy, bool climb, System.Action<bool> callback, bool skipPick = false)
    {
        Debug.Log("Creating movement");
        //We are going to start off by setting the players move types
        canJump = Jump;
        isSturdy = Sturdy;
        canClimb = climb;
        //We are going to call the reset guide method to make sure the guide is reset
        ResetGuide();
        // A new route takes the mouse's region afresh, even the one chosen last turn.
        lastDir = MouseDirections.None;
        //We are going to cear the current player movements
        Movements.Clear();
        //We are also going to clear the rotation for the player
        rotationForPlayerMovements.Clear();
        //Then we are going to rebuild the rotation and movements from the card play list
        if (moves != null)
        {
            foreach (Direction dir in moves)
            {
                if (dir == Direction.Up)
                {
                    Movements.Add(new Vector3(0, 0, 1));
                    rotationForPlayerMovements.Add(new Vector3(0, 0, 0));
                }
                else if (dir == Direction.Down)
                {
                    Movements.Add(new Vector3(0, 0, -1));
                    rotationForPlayerMovements.Add(new Vector3(0, 180, 0));
                }
                else if (dir == Direction.Left)
                {
                    Movements.Add(new Vector3(-1, 0, 0));
                    rotationForPlayerMovements.Add(new Vector3(0, -90, 0));
                }
                else if (dir == Direction.Right)
                {
                    Movements.Add(new Vector3(1, 0, 0));
                    rotationForPlayerMovements.Add(new Vector3(0, 90, 0)); 
                }
            }
            Debug.Log("Movement created!");
        }
        //at this point the player should have moves from the card game now so we are going to make seomthing appear on the world of their position
        //We are going to build the actual movement path now
        //After building a guide we are going to set the enum current stae to the rotation pick screen.
        currentStage = TurnStages.RoationPick;
        //We are going to make a copy of the player movment for the guide so we can show rotation changes and flip smoothly.
        OriginalMovements = Movements;
        //We are now going to remov teh boolean for the guide moving 
        if (!GuideMoved)
        {
            GuideMoved = true;
            MoveGuide();
            //after this we are going to set the status of Guide out to todle so we can stop the card game from zooming prematurly
            GuideOut = true;
            //Now we wait for user input.
        }
        bool playerNotMoved = true;
        //We are now going to use this coroutine to wait for player input, but we are first going to reset the game and turn phyiscis back on for the card game!
        while (playerNotMoved)
        {
            //During this process the player is going to need to select a rotation for the path and then select the next phase
            if (skipPick)
            {
                Debug.Log("Player is moving!");
                yield return StartCoroutine(MovePlayerDownPath());
                GuideMoved = false;
                currentStage = TurnStages.CardPick;
                playerNotMoved = false;
            }
            if (currentStage == TurnStages.RoationPick)
            {
                // FlipableCheck reads Movements[0], so the count test must come first to avoid an
                // index error on an empty route.
                if (Movements.Count > 0 && FlipableCheck(Movements))
                {
                    if (Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.F)) 
                    {
                        //We are going to call the default flip method to flip around the axis
                        DefaultFlipMovement();
                        AudioManager.Instance.PlaySFX("Turn");            
                    }
                }
                //To keep track of keyboard versus controller version we are going to check mouse movement from movement icon controller, mouse conttroller is always left. 
                MouseDirections newDir = FindMouseOnScreen();
                // Rotation is always rebuilt from OriginalMovements, so repeated mouse moves never
                // compound; the same direction is skipped via lastDir so the guide is not rebuilt
                // every frame.
                if (newDir != lastDir && OriginalMovements != null && newDir != MouseDirections.None)
                {
                    //Start by reseting the guide back to its default state here.
                    ResetGuide();
                    //We are going to clear the current whole rotaion and regenerate it off the mouse click as well.
                    rotationForPlayerMovements.Clear();
                    //Then we are going to try to rotate the move around to changed it based off the originoal movements through the defualt 
                    Movements = RotateMovesAroundPlayer(OriginalMovements, newDir);
                    //We are now going to move the player guide
                    MoveGuide();
                    lastDir = newDir;
                    AudioManager.Instance.PlaySFX("Turn");
                }
                //Then at this point we are going to check to see if the player has left clicked on the screen to advance to the next trun stage.
                if (Input.GetMouseButton(0))
                {
                    currentStage = TurnStages.EndTurn;
                    AudioManager.Instance.PlaySFX("Forward");
                }
            }
            else if (currentStage == TurnStages.FlipPick)
            {
                //We need to make sure the current guide movement is filpable first and the check for any of teh global positions are possible
                if (FlipableCheck(Movements))
                {
                    MouseFlip(Movements);
                    if (Input.GetMouseButtonDown(0))
                    {
                        currentStage = TurnStages.EndTurn;
                    }
                } 
                else
                {
                    currentStage = TurnStages.EndTurn;
                }
            }
             else if (currentStage == TurnStages.EndTurn)
            {
                //We are going to the the card pick stage but if the player is stil moving than we are going to move them again
                if(!playerIsMoving)
                {
                    Debug.Log("Player is moving!");
                    yield return StartCoroutine(MovePlayerDownPath());
                    GuideMoved = false;
                }
                currentStage = TurnStages.CardPick;   
                playerNotMoved = false;
            }
            //We are going to check for a right click to step back out of the current stage
            if (Input.GetMouseButtonDown(1)&& !gameManager.GetComponent<GameManager>().lockedIn){
                if (currentStage == TurnStages.CardPick)
                {
                    currentStage = TurnStages.CardPick;
                } 
                else if (currentStage == TurnStages.RoationPick)
                {
                    currentStage = TurnStages.CardPick;
                    ResetGuide();
                    Movements.Clear();
                    rotationForPlayerMovements.Clear();
                    playerNotMoved = false;
                    callback(false);
                    AudioManager.Instance.PlaySFX("Backward");
                }
                else if (currentStage == TurnStages.FlipPick)
                {
                    currentStage = TurnStages.RoationPick;
                }
            }
            // Yielding once per frame lets Input state refresh between checks; without it the loop
            // would spin inside one frame.
            yield return null;
        }
        
    }
    //Methodf to move the guide 
    private void MoveGuide()
    {
        //We are going to reset all of the guide valuse before calling MovePlayerGuide method
        PlayerFell = false;
        HitExit = false;
        Stumbled = false;
        // Count is never negative, so this branch always runs, including on an empty route.
        if (Movements.Count >= 0)
        {
            GuideOut = true;
            MovePlayerGuide();
        }
        GuideMoved = false;
    }
    //Methdod to resent the player guide
    private void ResetGuide()
    {
        // guideY keeps the guide one unit above the player so its forward and down rays start at
        // block-top height.
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y + guideY, player.transform.position.z);
        //We are going to start off by destroying all the current movement blocks except the blocks that are rendered
        foreach (GameObject go in MovementBlocks)
        {
            if(!go.GetComponent<MeshRenderer>().enabled)
            {
                Destroy(go);
            }
        }
        MovementBlocks.Clear();
       //We are going to destory all of the game object block markers
        foreach (GameObject go in BlockMarkers)
        {
           Destroy(go);
        }
        BlockMarkers.Clear();
        foreach (GameObject go in PlaceHolderBlocks)
        {
            Destroy(go);
        }
        PlaceHolderBlocks.Clear();
        GuideMoved = false;
    }
    //Method to clear the player movements, used to clear moves if there's a gap in them.
    private void ClearMovement()
    {
        Movements.Clear();
    }
    private void AddPathMarker(GameObject place, GameObject pathType, int r, Vector3 offset)
    {
        //We are going to start off by instanizing this 3d block
        GameObject placeHolder = Instantiate(pathType, this.transform.position - new Vector3(0, 1.5f - place.GetComponent<BoxCollider>().size.y, 0) + offset, Quaternion.identity);
        placeHolder.transform.rotation = Quaternion.Euler(r,0,0);
        BlockMarkers.Add(placeHolder);
    }
    //Method to remove path marker
    private void RemovePathMarker()
    {
        GameObject currPathMarker = BlockMarkers[0];
        BlockMarkers.RemoveAt(0);
        Destroy(currPathMarker);
    }
    public void RemoveAllPathMarker()
    {
        foreach (var item in BlockMarkers)
        {
            Destroy(item);
        }
        BlockMarkers.Clear();
    }
    //Method to handling player route change/
    public void RotateMovementRight()
    {
        ResetGuide();
        rotationForPlayerMovements.Clear();
        List<Vector3> updatedMovements = new List<Vector3>();
        //Step one is to clear any movements in rotations.
        foreach(Vector3 mov in Movements)
        {
            if (mov.z == 1)
            {
                updatedMovements.Add(new Vector3(1,0,0));
                rotationForPlayerMovements.Add(new Vector3(0, 90, 0));
            } 
            else if (mov.z == -1)
            {
                updatedMovements.Add(new Vector3(-1,0,0));
                rotationForPlayerMovements.Add(new Vector3(0, -90, 0));
                //positve -90
            }
            else if (mov.x == 1)
            {
                updatedMovements.Add(new Vector3(0,0,-1));
                rotationForPlayerMovements.Add(new Vector3(0, 180, 0));
                //Possitve 180 
            }
            else if (mov.x == -1)
            {
                updatedMovements.Add(new Vector3(0,0,1));
                rotationForPlayerMovements.Add(new Vector3(0, 0, 0));
                //postive 0 for rotation
            }
        }
        Movements = updatedMovements;
        // Rebuilds the preview from the guide position that ResetGuide restored.
        MoveGuide();
    }
    /// <summary>
    /// The counter-clockwise version of RotateMovementRight: +z becomes -x, -x becomes -z, -z
    /// becomes +x, +x becomes +z.
    /// </summary>
    public void RotateMovementLeft()
    {
        ResetGuide();
        rotationForPlayerMovements.Clear();
        List<Vector3> updatedMovements = new List<Vector3>();
        //Step one is to clear any movements in rotations.
        foreach(Vector3 mov in Movements)
        {
            if (mov.z == 1)
            {
                updatedMovements.Add(new Vector3(-1,0,0));
                rotationForPlayerMovements.Add(new Vector3(0, -90,0 ));
            } 
            else if (mov.z == -1)
            {
                updatedMovements.Add(new Vector3(1,0,0));
                rotationForPlayerMovements.Add(new Vector3(0, 90,0 ));
            }
            else if (mov.x == 1)
            {
                updatedMovements.Add(new Vector3(0,0,1));
                rotationForPlayerMovements.Add(new Vector3(0, 0,0));
            }
            else if (mov.x == -1)
            {
                updatedMovements.Add(new Vector3(0,0,-1));
                rotationForPlayerMovements.Add(new Vector3(0, 180,0));
            }
        }
        Movements = updatedMovements;
        MoveGuide();
    }
    //This method will handle flipping based off the horizatonal axis on the current first vector position.
    public void DefaultFlipMovement()
    {
        //We are going to start by getting the first on the movements 
        List<Vector3> updatedMovements = new List<Vector3>();
        List<Vector3> localRotGenerator = new List<Vector3>();
        // The mirror axis is read before ResetGuide and before the loop replaces the lists; an
        // empty rotation list throws here.
        Vector3 originalRotation = rotationForPlayerMovements[0];
        //We are going to call the reset guide method.
        ResetGuide();
        //We are going to loop through the movement vectors and change the rotation according to the the movement vector list and orginal rotation registered.
        foreach (Vector3 vec in Movements)
        {
            //If the orginal vector y rotation is zeor or 180 we flip on the x-axis
            if (originalRotation.y == 0 || originalRotation.y == 180)
            {
                //these are the vectors we are going to flip around, this is on the vertical axis. 
                if (vec.x == 1)
                {
                    updatedMovements.Add(new Vector3(-1,0,0));
                    localRotGenerator.Add(new Vector3(0, -90, 0));

                } else if (vec.x == -1)
                {
                    updatedMovements.Add(new Vector3(1,0,0));
                    localRotGenerator.Add(new Vector3(0, 90, 0));
                } else if (vec.z == 1) {
                    updatedMovements.Add(vec);
                    // Steps along the mirror axis keep their own facing.
                    localRotGenerator.Add(new Vector3(0, 0, 0));
                } else if (vec.z == -1)
                {
                    updatedMovements.Add(vec);
                    localRotGenerator.Add(new Vector3(0, 180, 0));
                }
                //These are the ones that stay the same as we are on the correct non rotated vertical axis

            }
            //Else if the y axis is 90 or -90 we are going to flip along the z axis or in the postion of +z and -Z  
            else if (originalRotation.y == 90 || originalRotation.y == -90)
            {
                //we are going to swap +X and -X here
                if (vec.z == 1)
                {
                    updatedMovements.Add(new Vector3(0,0,-1));
                    localRotGenerator.Add(new Vector3(0, 180, 0));

                } else if (vec.z == -1)
                {
                    updatedMovements.Add(new Vector3(0,0,1));
                    localRotGenerator.Add(new Vector3(0,0,0));
                } else if (vec.x == 1) {
                    updatedMovements.Add(vec);
                    localRotGenerator.Add(new Vector3(0, 90, 0));
                } else if (vec.x == -1)
                {
                    updatedMovements.Add(vec);
                    localRotGenerator.Add(new Vector3(0, -90, 0));
                }
                //These are the ones that stay the same as we are on the correct non rotated horizontal axis
            }
            //After checking the orientation we are going to check the z axis
            rotationForPlayerMovements = localRotGenerator;
            Movements = updatedMovements;
        }
        //We are going to update the original movements for the future rotations.
        ChangeOriginalMovements();
        //We are going to call the move guids methid at the end
        MoveGuide();
    }
    //This method will handle flipping player rotation on movement path
    public void FlipMovement(Vector3 option)
    {
        //We are going to start off by getting the first on the movements 
        bool same = false;
        List<Vector3> updatedMovements = new List<Vector3>();
        List<Vector3> localRotGenerator = new List<Vector3>();
        Vector3 originalRotation = rotationForPlayerMovements[0];
        //We are going to start by checking to see if the play is trying to flip the one direction on its axis to the same rotation
        //We are going to loop through the movements list and comprae them to the player option
         //We are going to start off by checking if the movement is the same as the one selected
        foreach (Vector3 move in Movements)
        {
            if (move == option)
            {
                //Then there the same and we are going to break this opertaion
                same = true;
                break;
            }
            else
            {
                same = false;
            }
        }
        if (!same)
        {
            //We are going to call the reset guide method.
            ResetGuide();
            //We are going to loop through the movement vectors and change the rotation according to the the movement vector list and orginal rotation registered.
            foreach (Vector3 vec in Movements)
            {
                //If the orginal vector y rotation is zeor or 180 we flip on the x-axis
                if (originalRotation.y == 0 || originalRotation.y == 180)
                {
                    //these are the vectors we are going to flip around, this is on the vertical axis. 
                    if (vec.x == 1)
                    {
                        updatedMovements.Add(new Vector3(-1,0,0));
                        localRotGenerator.Add(new Vector3(0, -90, 0));

                    } else if (vec.x == -1)
                    {
                        updatedMovements.Add(new Vector3(1,0,0));
                        localRotGenerator.Add(new Vector3(0, 90, 0));
                    } else if (vec.z == 1) {
                        updatedMovements.Add(vec);
                        localRotGenerator.Add(new Vector3(0, 0, 0));
                    } else if (vec.z == -1)
                    {
                        updatedMovements.Add(vec);
                        localRotGenerator.Add(new Vector3(0, 180, 0));
                    }
                    //These are the ones that stay the same as we are on the correct non rotated vertical axis

                }
                //Else if the y axis is 90 or -90 we are going to flip along the z axis or in the postion of +z and -Z  
                else if (originalRotation.y == 90 || originalRotation.y == -90)
                {
                    //we are going to swap +X and -X here
                    if (vec.z == 1)
                    {
                        updatedMovements.Add(new Vector3(0,0,-1));
                        localRotGenerator.Add(new Vector3(0, 180, 0));

                    } else if (vec.z == -1)
                    {
                        updatedMovements.Add(new Vector3(0,0,1));
                        localRotGenerator.Add(new Vector3(0,0,0));
                    } else if (vec.x == 1) {
                        updatedMovements.Add(vec);
                        localRotGenerator.Add(new Vector3(0, 90, 0));
                    } else if (vec.x == -1)
                    {
                        updatedMovements.Add(vec);
                        localRotGenerator.Add(new Vector3(0, -90, 0));
                    }
                    //These are the ones that stay the same as we are on the correct non rotated horizontal axis
                }
            }
            //After checking the orientation we are going to update the rotations and movements
            rotationForPlayerMovements = localRotGenerator;
            Movements = updatedMovements; 
            //We are going to call the move guids methid at the end
            MoveGuide();
        }
    }
    //This method will handle player move based off the player movement they have selected, if they have a path they can put clicked next stage and we can start the player moving.
    IEnumerator MovePlayerDownPath()
    {
        //We are going to start by diabling teh cards before the player moves 
        gameManager.hand.GetComponent<HandManager>().DisableCards();
        //We are going to start by setting player moving to true
        playerIsMoving = true;
        //We want to start by getting the last index for our count, if the players falls we need to track where he left off on the path
        int blockStop = 0;
        //Declaring rotation for the movement vecot we are getting down the path.
        Vector3 rotation = rotationForPlayerMovements.FirstOrDefault();
        
        //We are going to start by looping through the movements
        for (int i = 0; i < MovementBlocks.Count(); i++)
        {
            
            //We are going to start off by setiing the rotation for the players additoin to the movements 
            try
            {
                rotation = rotationForPlayerMovements[i];
            }
            catch { }
            player.transform.GetChild(0).transform.rotation = Quaternion.Euler(rotation);
            //We are going to start off by moving the player gameobject, then after we complete that move, we are going to change out the block and set this block as our orgin.
            Vector3 startPosition = new Vector3(MovementBlocks[i].transform.position.x, MovementBlocks[i].transform.GetComponent<BoxCollider>().size.y + MovementBlocks[i].transform.position.y, MovementBlocks[i].transform.position.z);
            playerAnimation.Play("Walk");
            //We are going to set up the distance check to move the player one block at a time 
            while (Vector3.Distance(player.transform.position, startPosition) >= .01f)
            {
                player.transform.position = Vector3.MoveTowards(player.transform.position, startPosition, movementSpeed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
            //Now this is where we are going to check to see if the current block is a Respawn point.

            if (MovementBlocks[i].GetComponent<Cube>().isSpawn)
            {
                spawnPoint = MovementBlocks[i];
            }
            
            // One marker is removed per block reached, which relies on markers and blocks being
            // added one for one.
            RemovePathMarker();
            player.transform.position = startPosition;
            //as we move out we are also going to destroy each block, unless it's a 
            if (!MovementBlocks[i].GetComponent<MeshRenderer>().enabled)
            {
                Destroy(MovementBlocks[i]);
            }
            // Pauses here while stopPlayer is set, such as during a stage change.
            yield return WaitForPlayCanMove();
            //at the end of this step we are going to wait a desired amount of tie and then set the block stop numebr for the next path
            blockStop = i;
        }
        //We are going to check to see if the player stumbled at the end of their path, if so they are going to lose a life.
        if (Stumbled && !isSturdy) { 
            //This is where we are going to subtract a life from the player!
            gameManager.RemoveHealth(1);
            playerAnimation.Play("Roll");
        }
        //We are going to make sure to destroy all markers up this point 
        if (BlockMarkers.Count() > 0)
        {
            RemoveAllPathMarker();
        }
        //If the player fell we are goign to reload th elevel back to the spawn point.
        if (PlayerFell)
        {
            Debug.Log("Player Fell!");
            //First we are going to move the player forward one step
            try
            {
                //We are going to start off by turning the player to 
                int index = blockStop + 1;
                player.transform.GetChild(0).transform.rotation = Quaternion.Euler(rotationForPlayerMovements[index]);
            }
            catch
            {
                int index = rotationForPlayerMovements.Count() - 1;
                player.transform.GetChild(0).transform.rotation = Quaternion.Euler(rotationForPlayerMovements[index]);
            }
            playerAnimation.Play("Walk");
            // The fall point is the first off-map placeholder, which CreatePlaceHolderBlock(false)
            // put in PlaceHolderBlocks; the list must not be empty when PlayerFell is set.
            Vector3 nextPosition = PlaceHolderBlocks.First().transform.position;
            while (Vector3.Distance(player.transform.position, PlaceHolderBlocks.First().transform.position) >= .01f)
            {
                player.transform.position = Vector3.MoveTowards(player.transform.position, PlaceHolderBlocks.First().transform.position, movementSpeed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
            // Speed 8 is the fall and return speed in units per second for this coroutine.
            yield return MakePlayerFallThenReturnToLand(player, nextPosition, 8);
        }
        //After saftey checks there we are going to see if the player hit an exit or not 
        if(HitExit){
           StartCoroutine(gameManager.ExitLevel(IsLeftPortalExit));
        }
        // Mask excluding layers 9 and 10, so those layers are never taken as the floor.
        int layerMask = ~((1 << 9) | (1 << 10));
        //We are going to check to see if the player still has had a move on the path that didn't move id like can climb or jump, if they can move on that path we are going to continue that now.
        Ray ray = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.down));
        if (canClimb || canJump)
        {
            if (Physics.Raycast(ray, out RaycastHit raycastHit, 10f, layerMask))
            {
            // This height uses localPosition.y while x and z use world position; the two agree
            // only when the block's parent has no offset.
            Vector3 startPosition = new Vector3(raycastHit.transform.position.x, raycastHit.transform.GetComponent<BoxCollider>().size.y + raycastHit.transform.localPosition.y, raycastHit.transform.position.z);
            //Then call a movment coroutine off this step 
            if (Vector3.Distance(playerMesh.transform.position, startPosition) >= 1)
            {
                while (Vector3.Distance(player.transform.position, startPosition) >= .01f)
                {
                    player.transform.position = Vector3.MoveTowards(player.transform.position, startPosition, movementSpeed * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
            }
            }
            
        }
        //Then we are going to control the turn for hand card pick and for the animations on the player.
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y + guideY, player.transform.position.z);
        MovementBlocks.Clear();
        Movements.Clear();
        GuideOut = false;
        gameManager.hand.GetComponent<HandManager>().EnableCards();
        playerIsMoving = false;
        // The markers were already destroyed above or one per step, so only the references remain
        // to clear.
        BlockMarkers.Clear();
    }
    //This method will respawn the player back to the current spawnpoint block
    public void Respawn()
    {
        //We are going to set the player to the spawn position
        if (spawnPoint.GetComponent<BoxCollider>())
        {
            player.transform.position = spawnPoint.transform.position + new Vector3(0, spawnPoint.GetComponent<BoxCollider>().size.y, 0);
        }
        else
        {
            player.transform.position = spawnPoint.transform.position;
        }
        player.transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y + guideY, player.transform.position.z);
        transform.rotation = Quaternion.Euler(0, 0, 0);
        playerAnimation.Play("Idle_A");
    }
    //This method is going to create the placeholder block that keeps track of the whold
    public GameObject CreatePlaceHolderBlock(bool addToPath)
    {
        //We are going to start off by creaing a place holder block that will be destoryed on the next studio
        //For this one we are going to make sure to set it to the current player position
        GameObject placeHolder = Instantiate(PlaceHolderCube, this.transform.position - new Vector3(0, 1, 0), Quaternion.identity);
        placeHolder.GetComponent<MeshRenderer>().enabled = false;
        placeHolder.GetComponent<BoxCollider>().enabled = false;
        if (addToPath)
        {
            MovementBlocks.Add(placeHolder);
        }
        else
        {
            PlaceHolderBlocks.Add(placeHolder);
        }
        return placeHolder;
    }
    //This method will actually place teh guide outside of the player class
    public void MovePlayerGuide()
    {
        bool moveAdded = false;
        //Now we are going to go back through the movment arrays and check to see if each attempted move was sucessfull and we are going to draw it
        foreach (GameObject go in MovementBlocks)
        {
            if(!go.GetComponent<MeshRenderer>().enabled)
            {
                Destroy(go);
            }
        }
        MovementBlocks.Clear();
        //We are going to have to limit the layers that we that will appear under our movement blocks, this will limit the cards Layer and use the default and the blocks.
        int layerMask = ~(1 << 10);
        for (int i = 0; i < Movements.Count(); i++)
        {
            // Requires rotationForPlayerMovements to have at least as many entries as Movements,
            // or the index throws.
            transform.rotation = Quaternion.Euler(rotationForPlayerMovements[i]);
            
            // A one-unit forward ray detects a wall directly ahead in the step's direction.
            if (Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 0), this.transform.TransformDirection(Vector3.forward)), out RaycastHit top, 1f, layerMask))
            {
                GuideMoved = false;
                //NOTE: Cannot turn gate on and off so it's constantly blocking path and no longer need to play end animation on exit, so no tagged tile is needet
                if (top.transform.gameObject.CompareTag("ExitPortal")){
                    // The side is told only by the object name; any other name counts as the right
                    // portal.
                    IsLeftPortalExit = top.transform.name == "PortalExitLeft";
                    //Set this to true 
                    HitExit = true; //Player goes through exit portal
                }
                else if(top.transform.gameObject.CompareTag("Ladder")){
                    LadderCheck();
                }
                //For the climb and jump positioning we are going to call a special check method 
                else if(canClimb){
                    ClimbWall(Movements[i]);
                }
                else{
                    // On a sturdy card a wall just ends the route with no stumble; otherwise a red
                    // marker goes on the wall and the preview stops.
                    if (isSturdy) break;
                    AddPathMarker(top.transform.gameObject, invaildBlockPathObject, 0, Movements[i]);
                    //We are going to tell the player that the player is stumbling 
                    Stumbled = true; 
                    return;
                }
                
            } 
            else
            {
                transform.position += Movements[i];

                Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.down));
                //If the player can jump at all then we are going to move to the next tile regardless
                if (canJump && i != Movements.Count() - 1)
                {
                    //We are going to start off by raising the player off the current possition due to a risk of coliision.
                    //Then we are going to set a new block on the next move so it just flies there.
                    if (i == 0)
                    {
                        // The guide is raised one unit only on the first step, so it clears
                        // obstacles and stays at that height for the rest of the jump.
                        transform.position += new Vector3(0,1,0);
                    }
                    //We are going to start by changing the players position highter 
                    GameObject placeHolder = CreatePlaceHolderBlock(true);
                    AddPathMarker(placeHolder, activeBlockPathObject, 0, new Vector3(0,0,0));
                }
                else 
                {
                    // The floor search reaches down at most playFallAmount units; anything deeper
                    // counts as falling off the map.
                    if (Physics.Raycast(ray, out RaycastHit raycastHit, playFallAmount, layerMask))
                    {
                        //In this area we will frist check if the block is flaggeed as a safe landing and the player didnt jump over something
                        if (raycastHit.transform.gameObject.GetComponent<Cube>().walkable)
                        {
                            //Here we are going to check for the height difference and see if increased over one unit in height. If so we are going to create a back block of some kind to give
                            //that illusion
                            float fallHeight = Vector3.Distance(transform.localPosition, raycastHit.transform.localPosition);
                            //this variable will tell if the play has fallen once off the move. for sutry
                            if (isSturdy && Vector3.Distance(transform.position, raycastHit.transform.position) >= 3f)
                            {
                                moveAdded = true;
                            }
                            // If player is 2 spaces away from ground
                            if (fallHeight > 2 && !isSturdy)
                            {
                                //There is a differenc ein height and we are going to make a place holder block at the current spot frist 
                                GameObject placeHolder = CreatePlaceHolderBlock(true);
                                AddPathMarker(placeHolder, ArrowBlockPathObject, 0, new Vector3(0,0,0));
                            }
                            //Then we are going to center the guide object over the block.
                            // The guide is centred on the block and lifted guideY above the
                            // block's own world y.
                            transform.localPosition = new Vector3(raycastHit.transform.gameObject.transform.localPosition.x, raycastHit.transform.gameObject.transform.GetComponent<BoxCollider>().transform.position.y + guideY, raycastHit.transform.gameObject.transform.localPosition.z);
                            //We are going to make soethign at the place holder to see if they hit a cliff 
                            
                            if (PlayerFell || moveAdded)
                            {
                                //We are going to place an invaild block if we hit a cliff after fall was update
                                AddPathMarker(raycastHit.transform.gameObject, invaildBlockPathObject, 0, new Vector3(0,0,0));
                            } else {
                            MovementBlocks.Add(raycastHit.transform.gameObject);
                            AddPathMarker(raycastHit.transform.gameObject, activeBlockPathObject, 0, new Vector3(0,0,0));
                            }
                        }
                    }
                    else
                    {
                        //If the raycast did not hit then the player did not hit a block to stand on. That will count as falling off the map and we are going to mark in the boolean as such. 
                        //This will make the current spot red or marked for stop.
                        //Record the player fell 
                        if (!isSturdy)
                        {
                            PlayerFell = true;
                        } else {
                            moveAdded = true;
                        }
                        GuideMoved = false;
                        //Then we are going to create a place holder block with in the correct layout for the next movements.
                        GameObject placeHolder2 = CreatePlaceHolderBlock(false);
                        AddPathMarker(placeHolder2, invaildBlockPathObject, 0, new Vector3(0,0,0));
                    }
                }
            }
        }
    }
    //Method to create a ladder crawl
    public void LadderCheck()
    {
        bool loop = true;
        while (loop)
        {
            //We are going to start off by checking for a wall hit.
            if (Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 0), this.transform.TransformDirection(Vector3.forward)), out RaycastHit hit, 1f))
            {
                transform.position += new Vector3(0, guideY, 0);
                 
            }
            else
            {
                //We are going to create a place holder for the ladder
                GameObject placeHolder = Instantiate(PlaceHolderCube, this.transform.position - new Vector3(0, 2f, 0), Quaternion.identity);
                placeHolder.GetComponent<MeshRenderer>().enabled = false;
                placeHolder.GetComponent<BoxCollider>().enabled = false;
                MovementBlocks.Add(placeHolder);
                AddPathMarker(placeHolder, ArrowBlockPathObject, 180, new Vector3(0,0,0));
                //After we have hit open air we want to move up to the exit to detemine pathing
                transform.position += this.transform.TransformDirection(Vector3.forward);
                Physics.Raycast(new Ray(transform.position, this.transform.TransformDirection(Vector3.down)), out RaycastHit hit2, 1f);
                // This assumes a block lies within one unit below; if the ray misses,
                // hit2.transform is null and this throws.
                MovementBlocks.Add(hit2.transform.gameObject);
                AddPathMarker(hit2.transform.gameObject, activeBlockPathObject, 0, new Vector3(0,0,0));
                loop = false;
            }
        }
    }
    //Method to climb a wall
    public void ClimbWall(Vector3 move)
    {
        bool loop = true;
        while (loop)
        {
            Ray ray = new Ray(transform.position + new Vector3(0, 0, 0), this.transform.TransformDirection(Vector3.forward));
            Ray rayHigh = new Ray(transform.position + new Vector3(0, 0, 0), this.transform.TransformDirection(Vector3.up));
            int layerMask = ~(1 << 10);
            //We are going to start off by checking for a wall hit.
            if (Physics.Raycast(ray, out RaycastHit hit, 1f))
            {
                // The overhead check ignores layer 10, while the wall check above uses no mask.
                if (Physics.Raycast(rayHigh, out RaycastHit hit2, 1f, layerMask)) {
                    AddPathMarker(hit2.transform.gameObject, invaildBlockPathObject, 0, new Vector3(0,1,0));
                    GameObject placeHolder = CreatePlaceHolderBlock(true);
                    AddPathMarker(placeHolder, activeBlockPathObject, 0, new Vector3(0,0,0));

                    //Something is blocking the climb above, so we set stumbled and return
                    Stumbled = true;
                    return;
                }
                transform.position += new Vector3(0, 1, 0);
            }
            else
            {
                //We are going to create a place holder for the ladder
                GameObject placeHolder = Instantiate(PlaceHolderCube, this.transform.position - new Vector3(0, 2f, 0), Quaternion.identity);
                placeHolder.GetComponent<MeshRenderer>().enabled = false;
                placeHolder.GetComponent<BoxCollider>().enabled = false;
                MovementBlocks.Add(placeHolder);
                AddPathMarker(placeHolder, ArrowBlockPathObject, 180, new Vector3(0,0,0));
                //After we have hit open air we want to move up to the exit to detemine pathing
                Debug.Log(move);
                transform.position += move;
                Physics.Raycast(new Ray(transform.position, this.transform.TransformDirection(Vector3.down)), out RaycastHit hit3, 2f, layerMask);
                // This needs a hit within two units below the new spot; a miss throws on the null
                // transform.
                MovementBlocks.Add(hit3.transform.gameObject);
                AddPathMarker(hit3.transform.gameObject, activeBlockPathObject, 0, new Vector3(0,0,0));
                loop = false;
            }
        }
    }
    //This method will calculate area from three poitns
    static double Area(float x1, float y1, float x2, float y2,
                                        float x3, float y3)
    {
        return Math.Abs((x1 * (y2 - y3) + x2 * (y3 - y1) +
                              x3 * (y1 - y2)) / 2.0);
        
    }
    //This method will check if the point resides inside the triangle
    static bool IsInside(float[] points)
    {
        float x1 = points[0];
        float y1 = points[1];
        float x2 = points[2];
        float y2 = points[3];
        float x3 = points[4];
        float y3 = points[5];
        float x = points[6];
        float y = points[7];
        double A = Area (x1, y1, x2, y2, x3, y3);
        double A1 = Area (x, y, x2, y2, x3, y3);
        double A2 = Area (x1, y1, x, y, x3, y3);
        double A3 = Area (x1, y1, x2, y2, x, y);
          
        // The areas are summed with rounding, so they are compared within a small share of A.
        return (Math.Abs(A - (A1 + A2 + A3)) <= A * 1e-4);
    }
    //Method to find the correct area on the mouse controller;
    private MouseDirections FindMouseOnScreen()
    {
        //Get the current mouse position
        Vector3 mousePos = Input.mousePosition;
        //Check to see if the mouse hit the world
        RaycastHit hit;
        // Only the controller's own collider is tested, so other scene geometry cannot block the
        // pick.
        if (movementController.GetComponent<MeshCollider>().Raycast(cam.ScreenPointToRay(mousePos), out hit, 100))
        {
            //Then we are going to get the mouse world coordinates from the Vector3 hit in this raycast.
            float MX = hit.point.x;
            float MZ = hit.point.z;
            //Next we are going to get the four corners off the mouse movement image so we can calcuate if we are clicking in with in that range or not
            Vector3 topSquare = movementController.transform.TransformPoint(movementController.GetComponent<MeshFilter>().mesh.vertices[60]);
            Vector3 bottomSquare = movementController.transform.TransformPoint(movementController.GetComponent<MeshFilter>().mesh.vertices[0]);
            Vector3 rightSquare = movementController.transform.TransformPoint(movementController.GetComponent<MeshFilter>().mesh.vertices[110]);
            Vector3 leftSquare = movementController.transform.TransformPoint(movementController.GetComponent<MeshFilter>().mesh.vertices[10]);
            Vector3 middleSquare = movementController.transform.TransformPoint(movementController.GetComponent<MeshFilter>().mesh.vertices[120]);
            //We are going to start off by getting the world x and z and seeing if its in these ranges
            float TX = topSquare.x;
            float TZ = topSquare.z;
            float BX = bottomSquare.x;
            float BZ = bottomSquare.z;
            float RX = rightSquare.x;
            float RZ = rightSquare.z;
            float LX = leftSquare.x;
            float LZ = leftSquare.z;
            float MiddX = middleSquare.x;
            float MiddZ = middleSquare.z;
            //We are now goign to pass in a couple of the trinagle rectangles that will let us know where they mouse is on the screen
            float[] leftTriangle = new float[] {MiddX,MiddZ,LX,LZ,TX, TZ, MX, MZ};
            float[] rightTriangle = new float[] {BX,BZ,RX,RZ,TX, TZ, MX, MZ};
            float[] topTriangle = new float[] {BX,BZ,LX,LZ,TX, TZ, MX, MZ};
            float[] bottomTriangle = new float[] {RX,RZ,MiddX,MiddZ,TX, TZ, MX, MZ};
            
            
            // Each triangle is named by the direction it returns. The order decides overlaps, with the
            // left triangle tested first.
            if (IsInside(leftTriangle))
            {
                return MouseDirections.Left;
            }
            else if (IsInside(rightTriangle))
            {
                return MouseDirections.Right;
            } 
            else if (IsInside(bottomTriangle))
            {
                return MouseDirections.Bottom;
            }
            else if (IsInside(topTriangle))
            {
                return MouseDirections.Top;
            }
            else
            {
                return MouseDirections.None;
            }
        } else {
            return MouseDirections.None;
        }
    }
    //This method will be a new method to build the move paths for the player based off the four dimensions
    private List<Vector3> RotateMovesAroundPlayer(List<Vector3> moves, MouseDirections dir)
    {
        List<Vector3> updatedMoves = new List<Vector3>();
        List<Vector3> worldMoves = new List<Vector3>{new Vector3(0,0,1), new Vector3(0,0,-1), new Vector3(-1,0,0), new Vector3(1,0,0) };
        List<Vector3> worldMovesRotation = new List<Vector3>{new Vector3(0, 0, 0), new Vector3(0, 180, 0), new Vector3(0, -90, 0), new Vector3(0, 90, 0) };
        if (dir == MouseDirections.Top)
        {
            foreach (Vector3 move in  moves)
            {
                if (move.z == 1)
                {
                    updatedMoves.Add(worldMoves[0]);
                    rotationForPlayerMovements.Add(worldMovesRotation[0]);
                }
                else if (move.z == -1)
                {
                    updatedMoves.Add(worldMoves[1]);
                    rotationForPlayerMovements.Add(worldMovesRotation[1]);
                }
                else if (move.x == -1)
                {
                    updatedMoves.Add(worldMoves[2]);
                    rotationForPlayerMovements.Add(worldMovesRotation[2]);
                }
                else if (move.x == 1)
                {
                    updatedMoves.Add(worldMoves[3]);
                    rotationForPlayerMovements.Add(worldMovesRotation[3]);
                }
            }
        }
        else if (dir == MouseDirections.Bottom)
        {
            foreach (Vector3 move in moves)
            {
                if (move.z == 1)
                {
                    updatedMoves.Add(worldMoves[1]);
                    rotationForPlayerMovements.Add(worldMovesRotation[1]);
                }
                else if (move.z == -1)
                {
                    updatedMoves.Add(worldMoves[0]);
                    rotationForPlayerMovements.Add(worldMovesRotation[0]);
                }
                else if (move.x == 1)
                {
                    updatedMoves.Add(worldMoves[2]);
                    rotationForPlayerMovements.Add(worldMovesRotation[2]);
                }
                else if (move.x == -1)
                {
                    updatedMoves.Add(worldMoves[3]);
                    rotationForPlayerMovements.Add(worldMovesRotation[3]);
                }
            }
        }
        else if (dir == MouseDirections.Left)
        {
            foreach (Vector3 move in moves)
            {
                if (move.z == 1)
                {
                    updatedMoves.Add(worldMoves[2]);
                    rotationForPlayerMovements.Add(worldMovesRotation[2]);
                }
                else if (move.z == -1)
                {
                    updatedMoves.Add(worldMoves[3]);
                    rotationForPlayerMovements.Add(worldMovesRotation[3]);
                }
                else if (move.x == 1)
                {
                    updatedMoves.Add(worldMoves[0]);
                    rotationForPlayerMovements.Add(worldMovesRotation[0]);
                }
                else if (move.x == -1)
                {
                    updatedMoves.Add(worldMoves[1]);
                    rotationForPlayerMovements.Add(worldMovesRotation[1]);
                }
            }
        }
        else if (dir == MouseDirections.Right)
        {
            foreach (Vector3 move in moves)
            {
                if (move.z == 1)
                {
                    updatedMoves.Add(worldMoves[3]);
                    rotationForPlayerMovements.Add(worldMovesRotation[3]);
                }
                else if (move.z == -1)
                {
                    updatedMoves.Add(worldMoves[2]);
                    rotationForPlayerMovements.Add(worldMovesRotation[2]);
                }
                else if (move.x == 1)
                {
                    updatedMoves.Add(worldMoves[1]);
                    rotationForPlayerMovements.Add(worldMovesRotation[1]);
                }
                else if (move.x == -1)
                {
                    updatedMoves.Add(worldMoves[0]);
                    rotationForPlayerMovements.Add(worldMovesRotation[0]);
                }
            }
        }
        return updatedMoves;
    }
    //Method to flip the given guide around based on the users mouse,.
    private void MouseFlip(List<Vector3> moves)
    {
        Vector3 firstMove = moves[0];
        Vector3 mouse = Input.mousePosition;
        //We are going to create a list that has the given world positions
        List<Vector3> worldMoves = new List<Vector3>{new Vector3(0,0,1), new Vector3(0,0,-1), new Vector3(1,0,0), new Vector3(-1,0,0) };
        //We are going to start off by getting the rotation off the y axis for the camera. We are then going to adjust the world vectors by moving them around.
        float rotation = cam.transform.rotation.eulerAngles.y;
        //According to the y of the rotation we are going to see if flips are necessary for the mouse clicking the correct spots.
        if ((rotation > 45 && rotation < 135))
        {
            //We have to flip the Top and Bottom
            //Then we are going to change the spots off the world moves
            worldMoves = new List<Vector3>{worldMoves[2], worldMoves[3], worldMoves[1], worldMoves[0]};
            
        }
        else if ((rotation > 225 && rotation < 315))
        {
            //We are goign to flip the left and right
            worldMoves = new List<Vector3>{worldMoves[3], worldMoves[2], worldMoves[0], worldMoves[1]};
        }
        else if (rotation > 135 && rotation < 225)
        {
            //We are going to rotate the world moves to 180 degress  
            worldMoves = new List<Vector3>{worldMoves[1], worldMoves[0], worldMoves[3], worldMoves[2]};
        } 
        //After having the correct world moves we are goign to see if the moves for the originial rotation and one of the world moves is the same and we are goign to adjust accordingly 
        if (firstMove == worldMoves[0] || firstMove == worldMoves[1])
        {
            // At exactly the screen centre neither branch runs and nothing flips.
            if (mouse.x < Screen.width/2)
            {
                //If the mouse is off on the left we are going to flip accordingly here
                if (lastDir != MouseDirections.Left)
                {
                    lastDir = MouseDirections.Left;
                    FlipMovement(worldMoves[3]);
                }
            }
            //Else if the mouse is on the other side 
            else if (mouse.x > Screen.width/2)
            {
                //We arew going to check to see if the last dir if right is not true for the current positon we are in
                if (lastDir != MouseDirections.Right)
                {
                    lastDir = MouseDirections.Right;
                    FlipMovement(worldMoves[2]);
                }
            }
        } 
        else if (firstMove == worldMoves[2] || firstMove == worldMoves[3])
        {
            if (mouse.y < Screen.height/2)
            {
                //We need to check to see if the last dir was the same as the current dir 
                if (lastDir != MouseDirections.Bottom)
                {
                    lastDir = MouseDirections.Bottom;
                    FlipMovement(worldMoves[1]);
                }
            }
            //Or if it's high up on the screen 
            else if (mouse.y > Screen.height/2)
            {
                //We are going to check to see if the last dir if top is not true for the current positon we are in
                if (lastDir != MouseDirections.Top)
                {
                    lastDir = MouseDirections.Top;
                    FlipMovement(worldMoves[0]);
                }
            }
        }
    }
    //Method will check if the current guide movement car been flipped around or not
    private bool FlipableCheck(List<Vector3> Movements)
    {
        //We are going to sctar off by getting the firt movement 
        Vector3 firstMove = Movements[0];
        foreach (Vector3 move in Movements)
        {
            if (move != firstMove)
            {
                return true;
            }
        }
        return false;
    }
    //Function to update the orginal players rotations and moves for the flipping functions.
    private void ChangeOriginalMovements()
    {
        //We are going to loop through the current players movements and then make a new list that looks in the opposite direction
        List<Vector3> updatedMovements = new List<Vector3>();
        // Mirrors only the x steps, which matches DefaultFlipMovement only when the first step
        // faces along z.
        foreach (Vector3 move in OriginalMovements)
        {
            if (move.x == 1)
            {
                updatedMovements.Add(new Vector3(-1,0,0));
            }
            else if (move.x == -1)
            {
                updatedMovements.Add(new Vector3(1,0,0));
            } else {
                updatedMovements.Add(move);
            }
        }
        //We are going to Update the current original movmements to the new lsit
        OriginalMovements = updatedMovements;
    }
    //Simple function to check if a point 3d point is with in the given range fo points 
    private bool InRange3D(Vector3 point, List<float> range)
    {
        //A method that will check a 2d point to see if it's in a given range
        //We are going to start off by setting up two boolean sccross the points we are adding
        bool allTrue = false;
        //Then we are going to go through each posiotn and check to see if the corresponding number falls in the given range of x and y
        foreach(float num in new List<float>{point.x, point.y})
        {
            if (range[0] < num && num < range[1])
            {
                allTrue = true;
            } 
            else 
            {
                return false;
            }
        }
        //Bassed on the results of the checks we are goignt o return if the point was in the range or not
        return allTrue;
    }
    //Method to wait for players to index to allow more movement, this allows for card animations etc
    IEnumerator WaitForPlayCanMove()
    {
        // The extra card-pick wait applies only if the player was actually held, so uninterrupted
        // walks are not slowed.
        bool loopRun = false;
        while (stopPlayer)
        {
            loopRun = true;
            yield return null;
        }
        if (loopRun)
        yield return new WaitForSeconds(gameManager.playerCardPickWaitTime);
    }
    //Method to move the player back up to its proper spawn position if they fall off the map 
    IEnumerator MakePlayerFallThenReturnToLand(GameObject objectToMove, Vector3 start, float speed) {
        //We are going to start off by setting the start position for the player to above where they are now 
        playerAnimation.SetBool("Walking",true);
        if (spawnPoint == null) FindNewSpawn();
        Vector3 end;
        if (spawnPoint.GetComponent<BoxCollider>())
        {
            end = spawnPoint.transform.position + new Vector3(0, spawnPoint.GetComponent<BoxCollider>().size.y, 0);
        }
        else
        {
            
            // This branch also moves the player to the spawn, but the position is overwritten at
            // the start of the drop.
            end = player.transform.position = spawnPoint.transform.position;
        }
        RemoveAllPathMarker();
        objectToMove.transform.position = start;
        Vector3 mid1 = new Vector3(start.x, start.y - 10, start.z);
        Vector3 mid2 = new Vector3(end.x, end.y + 10, end.z);
        //This is the first loop to make hte player fall into the world 
        while (Vector3.Distance(objectToMove.transform.position, mid1) >= .01f)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, mid1, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        objectToMove.transform.position = mid2;
        while (Vector3.Distance(objectToMove.transform.position, end) >= .01f)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, end, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        gameManager.RemoveHealth(1);
        playerAnimation.SetBool("Walking", false);
        Respawn();
        //We are going to turn falling back off!
        PlayerFell = false;
    }
    //Method to move the player when world moves themm off the map and back up to the loast spawning point when the world collider gets to 0
    IEnumerator MakePlayerFallWithWorld(GameObject objectToMove, Vector3 start, float speed) {
        makingPlayerFall = true;
        Debug.Log("Make Player fall!");
        playerAnimation.SetBool("Walking",true);
        //We are going to start off by settingup teh mid position to let them fly down past the level
        Vector3 mid1 = new Vector3(start.x, start.y - 100, start.z);
        //First we are going to clear the previous markers 
        RemoveAllPathMarker();
        objectToMove.transform.position = start;
        //By default we are going to lower the players position by 100 and then let it respawn once it's at 0 using the world as an indicator.
        while (worldCollider.GetComponent<WorldCollider>().m_Moving)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, mid1, speed * Time.deltaTime);
            Debug.Log("World Collider is moving!");
            yield return new WaitForEndOfFrame();
            FindNewSpawn();
        }
        if (spawnPoint == null) FindNewSpawn();

        Vector3 end;
        //We have to control the respawn point off the current spawn point 
        if (spawnPoint.GetComponent<BoxCollider>() != null)
        {
            end = spawnPoint.transform.position + new Vector3(0, spawnPoint.GetComponent<BoxCollider>().size.y, 0);
        } 
        else {
            end = spawnPoint.transform.position;
        }
        Vector3 mid2 = new Vector3(end.x, end.y + 10 , end.z);
        //We haev the point now that we are going to reset teh loop so it works again and move the player up to the final position
        objectToMove.transform.position = mid2;
        //While the distance between the object to m,ove and the rist postion is .01 we are going to move the palyer towards
        while (Vector3.Distance(objectToMove.transform.position, end) >= .01f)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, end, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        gameManager.RemoveHealth(1);
        playerAnimation.SetBool("Walking", false);
        Respawn();
        makingPlayerFall = false;
    }

    //Method to make a ray and check for a floor each frame, if the floor doesnt be made the player falls
    public void CheckForFloor()
    {
        Debug.Log("checking for floor!");
        // Layers 9 and 10 never count as floor, so standing only on those starts a fall.
        int layerMask = ~((1 << 9) | (1 << 10));
        
        // Runs every idle frame; a miss within 10 units below starts the world fall.
        if (!Physics.Raycast(new Ray(this.transform.position, this.transform.TransformDirection(Vector3.down)), out RaycastHit raycastHit, 10f, layerMask))
        {
            Debug.Log("No Floor under player!");
            StartCoroutine(MakePlayerFallWithWorld(player, player.transform.position, 8));
        }
    }
    //We need to setup a given method her when all spawn have been marked as null we are going to run this to see if we can find a respawn data to use for the start of the game
    //We are going to run this when things are in a null state, from the time the world collider is at 0
    public void FindNewSpawn()
    {
        // Find all objects with the specified tag
        GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("Respawn");

        // Create a list to store objects that satisfy the condition
        List<GameObject> validObjects = new List<GameObject>();

        // Loop through all objects with the specified tag
        foreach (GameObject obj in objectsWithTag)
        {
            // Check if the object's Z value is higher than the world collider's Z value
            if (obj.transform.position.z > worldCollider.transform.position.z)
            {
                // Add the object to the list of valid objects
                validObjects.Add(obj);
            }
        }

        // Find the closest valid object (if any)
        GameObject closestObject = null;
        // MaxValue makes the first candidate always win the first comparison.
        float closestDistance = float.MaxValue;
        foreach (GameObject obj in validObjects)
        {
            float distance = Vector3.Distance(obj.transform.position, player.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestObject = obj;
            }
        }

        // Set the spawn point to the closest valid object (if any)
        if (closestObject != null)
        {
            if (closestObject.transform.name== ("Respawn")) {
                spawnPoint = closestObject.transform.parent.gameObject;
                Debug.Log("Closest object: " + closestObject.transform.parent.name);
            } else {
                spawnPoint = closestObject.transform.gameObject;
            }
        }
        else
        {
            Debug.Log("No suitable respawn object found.");
        }
    }
}
