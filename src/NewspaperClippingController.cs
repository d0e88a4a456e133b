/*
 * Builds the end-of-story summary board. Awake prepares the story state, the camera and the
 * captured rescue image. Start loads the clipping list for the story, filters it, and lays the
 * clippings out left to right on a corkboard, then zooms out when a capture exists.
 * LoadAndCreateNewspaperClippings fills the shared articles list, sending rescue, front-page and
 * survivor summary items to fixed containers and cloning prefabs for the rest. LayoutClippingAdv
 * then drains that list into columns of one or two. storyType is set in Awake and drives both the
 * loading and the infographic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class NewspaperClippingController : MonoBehaviour 
{
    #region Constants
    /// <summary>
    /// Item type strings from the data. Rescue, front-page and individual summary items go to fixed
    /// containers; every other type is cloned from a prefab.
    /// </summary>
    private const string RESCUE_TYPE_ID = "rescue";
    private const string FRONT_PAGE_HEADER_TYPE_ID = "frontpageheader";
    private const string FRONT_PAGE_ARTICLE_TYPE_ID = "frontpagearticle";

    private const string INDIVIDUAL_SUMMARY_TYPE_ID = "individualsummary";
    #endregion

    #region Inspector Vars
    /// <summary>
    /// Editor-only switch that shows every clipping, bypassing group deduplication, conditions and
    /// shuffling. Awake clears it outside the editor.
    /// </summary>
    [SerializeField]
    private bool forceShowAllClippingInEditor;
    [SerializeField]
    private RectTransform worldContainer;
    [SerializeField]
    private Transform clippingContainer;
    [SerializeField]
    private CorkBackgroundPlacer corkBackgroundPlacer;
    /// <summary>
    /// Prefab templates looked up by TypeID. The first entry whose TypeID matches an item's type is
    /// cloned for each ordinary clipping.
    /// </summary>
    [SerializeField]
    private NewspaperClippingContainer[] clippings;

    [SerializeField]
    private Camera primaryCamera;
    [SerializeField]
    private string musicID;
    #endregion

    #region Private Vars
    /// <summary>
    /// Filled by LoadAndCreateNewspaperClippings. LayoutClippingAdv consumes it destructively,
    /// removing each article as it is grouped.
    /// </summary>
    private List<NewspaperClippingContainer> articles;
    private SituationController situationController;
    /// <summary>
    /// Column width used by LayoutClippings. Half of it, 350, is the threshold between full-width
    /// and half-width clippings.
    /// </summary>
    private float columnWidth = 700;
    /// <summary>
    /// Set in Start from a Canvas height. LayoutClippings splits it into top and bottom halves.
    /// </summary>
    private float columnHeight;

    /// <summary>
    /// Receives the first qualifying rescue item. When it is set up, it is inserted ahead of the
    /// shuffled articles and then removed again by LayoutClippingAdv.
    /// </summary>
    [SerializeField]
    private NewspaperClippingContainer rescueNewspaperClipping;
    [SerializeField]    
    private RawImage rescueNewspaperClippingRawImage;

    /// <summary>
    /// Shown only when there is no rescue capture.
    /// </summary>
    [SerializeField]
    private Transform noRescueClipImageContainer;

    [SerializeField]
    private NewspaperClippingFrontPageContainer frontPageNewspaperClipping;

    /// <summary>
    /// The scene's camera size, saved before Awake shrinks it. ZoomOut grows the camera back to
    /// this value.
    /// </summary>
    private float destOrthographicSize;
    /// <summary>
    /// Holds Awake's Time.time so OnGUI can time the opening white flash.
    /// </summary>
    private float timeOfStart; //display only
    /// <summary>
    /// True when a rescue capture exists. It keeps the camera zoomed in during Awake and selects
    /// the zoom-out path in Start.
    /// </summary>
    private bool isLoadingFromGame;

    [SerializeField]
    private RectTransform infographicPanelRectTransform;
    [SerializeField]
    private InfographicBuilder infographicBuilder;

    [SerializeField]
    private RectTransform continueBtnRectTransform;

    /// <summary>
    /// Told when the zoom-out finishes, and given the horizontal scroll limit.
    /// </summary>
    [SerializeField]
    private SummaryController summaryController;

    /// <summary>
    /// Stays Unset until Awake takes it from GameLogic or the variable system.
    /// </summary>
    private StoryManager.StoryTypes storyType = StoryManager.StoryTypes.Unset; 
    #endregion

    #region Unity Methods
    void Awake()
    {
        timeOfStart = Time.time;
        isLoadingFromGame = false;

        ///Check to see if there's a rescue image
        if(GameLogic.newspaperClippingEndingCapture != null)
        {
            var capture = GameLogic.newspaperClippingEndingCapture;                

            rescueNewspaperClippingRawImage.texture = capture;
            var imageRectTransform = rescueNewspaperClippingRawImage.GetComponent<RectTransform>();
            var clippingWidth = imageRectTransform.sizeDelta.x;
            // Scales the capture to the image's current width while keeping its aspect ratio. For
            // example, a 1920x1080 capture in a 600-wide image gives 1080 × 600/1920 = 337.5.
            var normalizedHeight = capture.height * (clippingWidth/capture.width);
            Debug.Log("ModifiedTextureHeight:" + normalizedHeight + "CamWidth:" + primaryCamera.pixelWidth + ", CamHeight:" + primaryCamera.pixelHeight);
            imageRectTransform.sizeDelta = new Vector2(clippingWidth, normalizedHeight);
            isLoadingFromGame = true;

        }
        else
        {
            noRescueClipImageContainer.gameObject.SetActive(true);
        }            

        //Do this first so objects placed in the world can be count on the dimensions that will be viewable
        destOrthographicSize = primaryCamera.orthographicSize;
        // Zoomed-in size used while the rescue capture fills the view. It is restored at the end
        // of Awake when there is no capture, and by ZoomOut otherwise.
        primaryCamera.orthographicSize = 0.934f; 

        //Line up camera to be in front of render cam
        var pos = rescueNewspaperClippingRawImage.transform.position;
        // Only x and y follow the image; keeping the camera's own z leaves its depth unchanged.
        pos.z = primaryCamera.transform.position.z;
        primaryCamera.transform.position = pos;

        storyType = StoryManager.StoryTypes.Unset;

        //Load Data and all Dialog Entries
        if (GlobalStorage.Instance.WorldData.VariableSystem == null)
        {
            // With no variable system set up, one is built for the story GameLogic reports,
            // falling back to the Rita story.
            if (GameLogic.ActiveGameStory != StoryManager.StoryTypes.Unset)
            {
                storyType = GameLogic.ActiveGameStory;
            }
            else
            {
                Debug.LogWarning("Could not find active game story, defaulting to Rita story");
                storyType = StoryManager.StoryTypes.RitaStory;
            }

            // Built for storyType and registered on WorldData before SaveStateController.Restore
            // reloads saved data for the same story.
            var variableSystem = new VariableSystem(storyType, true);
            GlobalStorage.Instance.WorldData.SetVariableSystem(variableSystem);
            variableSystem.SetupConditionalListeners();

            //restore stats and variable system data
            SaveStateController.Restore(storyType);

            Debug.Log("Load Variable System");
        }
        else
        {
            // Otherwise the story is read back from the variable system already in place.
            storyType = StoryManager.GetStoryTypeFromVariableSystem();
        }
        // The infographic shows the same story as the clippings.
        infographicBuilder.SetStoryType(storyType);
            

        //Load Data and all Situations
        if(GlobalStorage.Instance.SitutationController == null)
        {
            // The situation system is built for the same storyType and shared by the new
            // controller and WorldData.
            var situationSystem = new SituationSystem(storyType);
            var situationController = new SituationController(situationSystem, GlobalStorage.Instance.WorldData);
            GlobalStorage.Instance.SetSitutationController(situationController);
            GlobalStorage.Instance.WorldData.SetSituationSystem(situationSystem);
        }

        //Make sure IsFirstSituation is set
        if(GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndexCustom("IsFirstSituation", false)== null)
        {
            // Added as a Boolean custom variable with false values when missing, so later lookups
            // by that name find it.
            GlobalStorage.Instance.WorldData.VariableSystem.AddCustomVariable(new VariableObject(VariableObject.VariableType.Boolean, "IsFirstSituation", false, false));                        
        }
            
        // Awake runs before Start, so this Summary situation is already started when Start
        // evaluates clipping conditions and reads survivor variables.
        GlobalStorage.Instance.SitutationController.StartSituation("Summary", false);

        AudioManager.Instance.PlayMusic(musicID, false);

        //if not in editor - turn off all debug stuff
        if(!Application.isEditor)
        {
            // On any non-editor run the flag is forced off and the warning is logged, whatever the
            // flag held.
            forceShowAllClippingInEditor = false;
            Debug.LogWarning("This shouldn't be on");
        }

        primaryCamera.GetComponent<AudioListener>().enabled = true;

        if(!isLoadingFromGame)
        {
            // Without a capture there is no zoom-out, so the camera goes straight back to its
            // scene size.
            primaryCamera.orthographicSize = destOrthographicSize;
        }       

        //save game state
        SaveStateController.Save(true);
    }

    void Start()
    {
        // Forces normal time speed, whatever value was set before this scene.
        Time.timeScale = 1;

        // Uses whichever Canvas FindObjectOfType returns. Its RectTransform height becomes the
        // column height for LayoutClippings.
        columnHeight = GameObject.FindObjectOfType<Canvas>().transform.GetComponent<RectTransform>().sizeDelta.y;

        // Loading must come first, because the layout reads and empties articles.
        LoadAndCreateNewspaperClippings();

        //Line newspaper clippings into "columns"
        LayoutClippingAdv();

        if(isLoadingFromGame)
        {
            // The coroutine notifies summaryController only after the zoom ends. Without a capture
            // it is notified at once.
            StartCoroutine(ZoomOut(destOrthographicSize));
        }
        else
        {
            summaryController.SetZoomOutComplete();
        }
    }

    public void OnGUI()
    {
        // Covers the screen in white for the first 0.1 seconds after Awake.
        if(timeOfStart + 0.1f > Time.time)
        {
            GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }

    #endregion

    #region Newspaper Clipping Placement

    private void LoadAndCreateNewspaperClippings()
    {
        // Group IDs already shown. Only the first item per group that passes the checks appears,
        // in the order the data lists the items.
        Dictionary<string, bool> groupIdsUsed = new Dictionary<string, bool>();

        NewspaperClippingData data = LoadNewspaperClippingData.Load(storyType);
        List<NewspaperClippingObject> allItems = data.Items;

        articles = new List<NewspaperClippingContainer>();
        foreach(NewspaperClippingObject obj in allItems)
        {            
            // The group is checked before the conditional. An item whose conditions fail therefore
            // does not claim its group, and a later item of the same group may still appear.
            if(!groupIdsUsed.ContainsKey(obj.groupID) || forceShowAllClippingInEditor) //using group ids, remove all in the same group, showing only one.
            {
                if(ScriptEvaluator.EvaluateConditions(obj.conditional) || forceShowAllClippingInEditor)
                {
                    Debug.Log("Conditional:" + obj.conditional);

                    // Only the first qualifying rescue item fills the rescue container. Once
                    // IsSetup is true, a later rescue item matches none of these branches and is
                    // cloned as an ordinary clipping.
                    if(obj.type == RESCUE_TYPE_ID && !rescueNewspaperClipping.IsSetup)
                    {
                        Debug.Log("FOUND RESCUE NEWSPAPER CLIPPNG");
                        rescueNewspaperClipping.SetClippingInfo(obj, storyType);
                    }
                    else if(obj.type == FRONT_PAGE_HEADER_TYPE_ID)
                    {
                        frontPageNewspaperClipping.SetHeadline(obj.title);
                    }
                    else if(obj.type == FRONT_PAGE_ARTICLE_TYPE_ID)
                    {
                        // The front page weather is always Rain57, and the date is the current
                        // system time.
                        var weather = NewspaperClippingFrontPageContainer.WeatherTypes.Rain57;
                        var date = DateTime.Now;

                        frontPageNewspaperClipping.SetInfo(date, obj.body, weather);
                    }
                    //Summary for individual survivor
                    else if(obj.type == INDIVIDUAL_SUMMARY_TYPE_ID)
                    {
                        // The group ID names the survivor. For example, "PilotSummary" gives
                        // survivorID "Pilot", whose last name comes from local variable
                        // "PilotLastName" and whose death flag comes from "PilotIsDead".
                        var survivorID = obj.groupID;
                        if(survivorID.EndsWith("Summary"))
                        {
                            survivorID = survivorID.Remove(survivorID.Length - "Summary".Length);                  

                            //get last name
                            var survivorLastName = string.Empty;
                            var lastNameID = survivorID + "LastName";

                            if(SituationController.currBaseSituation.LocalVariables.ContainsKey(lastNameID))
                            {
                                survivorLastName = SituationController.currBaseSituation.LocalVariables[lastNameID].GetValText();
                            }
                            else
                            {
                                survivorLastName = "Unknown";
                                Debug.LogError("Could not find survivors last name:" + lastNameID);
                            } 
                            
                            //see if dead
                            var isDead = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(survivorID + "IsDead").GetValBoolean();
                            // Staying on the island marks every survivor as dead, regardless of
                            // their own flag.
                            if(GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("AbandonedVillage_StayedOnIsland").GetValBoolean())
                            {
                                isDead = true;
                            }
                            // The fourth argument is the alive flag, so it is the inverse of
                            // isDead.
                            frontPageNewspaperClipping.SetSurvivorDetails(survivorID, survivorLastName, !isDead, obj.title, storyType);
                        }
                        else
                        {
                            Debug.LogError("Survivor Individual Summary Group ID invalid:" + obj.groupID);
                        }
                    }
                    else
                    {                                   
                        articles.Add(CreateNewContainer(obj));
                    }

                    //Add to group
                    if(!forceShowAllClippingInEditor && obj.groupID != string.Empty)
                    {                        
                        // Items with an empty group ID are never recorded, so any number of them
                        // can appear. In forced mode nothing is recorded.
                        groupIdsUsed.Add(obj.groupID, true);
                    }
                }
            }
        }

        if(!forceShowAllClippingInEditor)
        {
            // Ordinary clippings are randomized except in forced mode, where they keep data order.
            articles.Shuffle();
        }

        if(rescueNewspaperClipping.IsSetup)
        {
            // The rescue clipping goes first so that LayoutClippingAdv finds it at index 0 and
            // takes it out of the column layout.
            articles.Insert(0, rescueNewspaperClipping);
        }
    }

    /// <summary>
    /// Clones the matching prefab under clippingContainer and fills it from the item. Returns null
    /// when FindClippingPrefabByTypeID finds no prefab.
    /// </summary>
    private NewspaperClippingContainer CreateNewContainer(NewspaperClippingObject obj)
    {
        var prefab = FindClippingPrefabByTypeID(obj.type);

        NewspaperClippingContainer newClipping = null;
        if(prefab != null)
        {
            newClipping = (NewspaperClippingContainer)Instantiate(prefab);
            // The clone starts with the template's active state, so it is switched on explicitly.
            newClipping.gameObject.SetActive(true);
            newClipping.SetClippingInfo(obj, storyType);
            // With worldPositionStays false, the clone keeps its local values under the new
            // parent; the next line then sets the prefab's scale explicitly.
            newClipping.transform.SetParent(clippingContainer, false);
            newClipping.transform.localScale = prefab.transform.localScale;
        }

        return newClipping;
    }

    /// <summary>
    /// Linear search in which the first prefab with a matching TypeID wins. A miss is logged and
    /// returns null.
    /// </summary>
    private NewspaperClippingContainer FindClippingPrefabByTypeID(string id)
    {
        //Find the prefab by the type
        for(int i = 0; i < clippings.Length; i++)
        {
            if(clippings[i].TypeID == id)
            {
                return clippings[i];
            }
        }            

        Debug.LogError("Could not find newspaper clipping by id:" + id);
        return null;
    }














    /// <summary>
    /// Groups the remaining articles into columns of one or two and shuffles the columns. It then
    /// places them left to right from x 600, followed by the front page, the corkboard, the
    /// continue button and the scroll limit. It expects at least one article, since it reads
    /// articles[0] first.
    /// </summary>
    private void LayoutClippingAdv()
    {
        List<NewspaperClippingGroup> groups = new List<NewspaperClippingGroup>();

        // The rescue clipping shown in its own image is dropped here so it is not laid out a
        // second time.
        if(articles[0].TypeID == RESCUE_TYPE_ID)
        {
            articles.RemoveAt(0);
        }

        // Grouping starts at Tall and steps down through the size enum only when no article of the
        // current size remains.
        var currentGroup = NewspaperClippingContainer.SizeTypes.Tall;

        while(articles.Count > 0)
        {
            //The biggest articles need to be put in first, then smaller articles are added to fill in
            var nextArticle = GetNextClippingByType(currentGroup);

            if(nextArticle != null)
            {
                //TRICKY: create a new group, add the largest item, take it out of the group, then add smaller items to fill in                
                var newGroup = new NewspaperClippingGroup();
                newGroup.Add(nextArticle);
                articles.Remove(nextArticle);

                //Now add articles
                if(currentGroup == NewspaperClippingContainer.SizeTypes.Tall || currentGroup == NewspaperClippingContainer.SizeTypes.XL)
                {
                    //Nothing needs to match, tall clippings are all good
                }
                else if(currentGroup == NewspaperClippingContainer.SizeTypes.Large || currentGroup == NewspaperClippingContainer.SizeTypes.Medium)
                {
                    // A Large stands alone when the count of smalls and mediums left is even and
                    // fewer than two Larges remain, so the smaller ones pair among themselves. For
                    // example, with this Large removed, no other Large and four smalls or mediums
                    // left, it stays single; with three left, it takes a Medium or Small.
                    if(currentGroup == NewspaperClippingContainer.SizeTypes.Large && NumOfSmallAndMediumsRemainingInArticles() % 2 == 0 && NumOfLargeRemainingInArticles() < 2)
                    {
                    }
                    else
                    {
                        //Try to find a medium, or in the worst case a small.                  
                        nextArticle = GetNextClippingByType(NewspaperClippingContainer.SizeTypes.Medium);
                        if(nextArticle == null)
                        {
                            nextArticle = GetNextClippingByType(NewspaperClippingContainer.SizeTypes.Small);
                        }

                        if(nextArticle != null)
                        {
                            newGroup.Add(nextArticle);
                            articles.Remove(nextArticle);
                        }                        
                    }
                }
                else if(currentGroup == NewspaperClippingContainer.SizeTypes.Small)
                {
                    // A Small pairs with another Small when one is left; otherwise it stands
                    // alone.
                    nextArticle = GetNextClippingByType(NewspaperClippingContainer.SizeTypes.Small);
                    if(nextArticle != null)
                    {
                        newGroup.Add(nextArticle);
                        articles.Remove(nextArticle);                        
                    }
                }    
                else
                {
                    Debug.LogError("Unknown clip size:"+ currentGroup);
                }

                //Shuffle
                newGroup.Group.Shuffle();

                //add group to groups
                groups.Add(newGroup);

            }
            else
            {
                // No article of this size remains, so the next lower size value is tried. Reaching
                // Unset with articles left logs them and stops, leaving them unplaced.
                currentGroup--;   
                if(currentGroup <= NewspaperClippingContainer.SizeTypes.Unset)
                {
                    Debug.LogError("Articles still exist but they were not found");
                    foreach(var leftOver in articles)
                    {
                        Debug.LogError("Could not use:" + leftOver.TypeID);
                    }
                    break;
                }
            }
        }


        //Shuffle the groups!
        groups.Shuffle();


        //There are some cases that make it hard to use the groups above since we need to equally divide the blocks
        //One case is the first row, we want to make the first block be as full as possible
        if(groups[0].Group.Count == 1)
        {
            // Each multi-article group found is swapped into slot 0. Slot 0 thus ends with the
            // last such group, and the single group moves to the first multi group's old place.
            // For example, counts [1,2,1,2] become [2,1,1,2].
            for(int i = 1; i < groups.Count; i++)
            {
                if(groups[i].Group.Count > 1)
                {
                    var tempSwapGroup = groups[i];
                    groups[i] = groups[0];
                    groups[0] = tempSwapGroup;
                }
            }
        }




        int columns = 0;

        //Go through group and place things
        var anchorPosX = 600f;
        var anchorPosY = -100f;

        var gapBetweenArticles = 5f;
        var xOffestRandom = 2f;
        var yOffsetRandom = 10f;

        // Vertical band for clippings. Anchors are treated as top edges, and articles are kept
        // between y -100 and -530, a span of 430.
        var topBarrier = -100f;
        var bottomBarrier = -530f;
        var minSpaceBetweenBlocks = 40f;
        float width;



        foreach(var group in groups)
        {
            width = 0f;

            //if there are more than one group in the block, then we have to subtract the height
            if(group.Group.Count == 1)
            {
                var article = group.Group[0];

                // The free height is 430 minus the article height, and the top lands 30 to 70
                // percent of that below the barrier. For example, a 230-high article has 200 free
                // and a top between -160 and -240.
                var totalDef = Mathf.Abs(bottomBarrier - topBarrier) - article.GetHeight();
                anchorPosY = topBarrier - totalDef * UnityEngine.Random.Range(0.3f, 0.7f);

                width = article.GetWidth();
                // A single article gets ±2 horizontal jitter and a rotation within ± its size's
                // limit.
                float randomXOffest = UnityEngine.Random.Range(-xOffestRandom, xOffestRandom);
                article.SetAnchorPos(anchorPosX + randomXOffest, anchorPosY);
                var maxRot = GetMaxClipRotationBySizeType(article.SizeType);
                article.RotateClipAroundCenter(UnityEngine.Random.Range(-maxRot, maxRot));
            }
            else if(group.Group.Count == 2)
            {                
                var article = group.Group[0];
                // The column is as wide as the wider of the two articles.
                width = Mathf.Max(group.Group[0].GetWidth(), group.Group[1].GetWidth());

                var heightOfBothArticles = group.Group[0].GetHeight() + group.Group[1].GetHeight();
                var totalDef = Mathf.Abs(bottomBarrier - topBarrier) - heightOfBothArticles;
                // The gap between the two is random from 40 up to all the free space, and the
                // first top drops by a random part of what remains, which keeps the second bottom
                // at or above -530. For example, heights 150 and 120 leave 160 free, so a 60 gap
                // lets the first top fall between -100 and -200.
                var heightBetweenGroupArticles = UnityEngine.Random.Range(minSpaceBetweenBlocks, totalDef);

                anchorPosY = topBarrier - UnityEngine.Random.Range(0f, totalDef - heightBetweenGroupArticles);
                // Pairs get ±10 horizontal jitter, taken from yOffsetRandom.
                float randomXOffest = UnityEngine.Random.Range(-yOffsetRandom, yOffsetRandom);
                article.SetAnchorPos(anchorPosX + randomXOffest, anchorPosY);

                var maxRot1 = GetMaxClipRotationBySizeType(article.SizeType);
                var rot = UnityEngine.Random.Range(-maxRot1, maxRot1);
                article.RotateClipAroundCenter(rot);

                //Second article
                anchorPosY -= group.Group[0].GetHeight() + heightBetweenGroupArticles;
                article = group.Group[1];

                // The second article's offset and rotation take the opposite sign of the first's,
                // so the two are staggered and tilted in opposite directions.
                if(randomXOffest > 0f)
                {
                    randomXOffest = UnityEngine.Random.Range(-yOffsetRandom, 0f);
                }
                else
                {
                    randomXOffest = UnityEngine.Random.Range(0f, yOffsetRandom);
                }

                article.SetAnchorPos(anchorPosX + randomXOffest, anchorPosY);

                var maxRot2 = GetMaxClipRotationBySizeType(article.SizeType);
                if(rot > 0f)
                {
                    rot = UnityEngine.Random.Range(-maxRot2, 0f);
                }
                else
                {
                    rot = UnityEngine.Random.Range(0f, maxRot2);
                }
                article.RotateClipAroundCenter(rot);
            }
            else
            {
                // The grouping above adds at most two articles per group, so it never builds a
                // group that reaches this branch.
                Debug.LogError("Group count:" + group.Group.Count + ", is not supported");
            }

            anchorPosX += width + gapBetweenArticles;

            columns++;
        }



        //Layout Front Page Clipping
        var frontPageRectTransform = frontPageNewspaperClipping.GetComponent<RectTransform>();
        // The front page starts a quarter of its width back from the cursor, at y -5. The cursor
        // then moves past its full width plus the gap and 30 more.
        anchorPosX -= frontPageRectTransform.sizeDelta.x / 4;
        frontPageRectTransform.anchoredPosition = new Vector2(anchorPosX, -5);

        anchorPosX += frontPageRectTransform.sizeDelta.x + gapBetweenArticles + 30f;

        //Corkboard - Min Width
        var cork_min = corkBackgroundPlacer.CreateMinWidth(anchorPosX);
        var width2 = cork_min + 175f;

        // Shifts the front page right by half the difference between the corkboard width plus 175
        // and the cursor, less 10. For example, a returned width of 3000 and a cursor of 2900 move
        // it by (3175 - 2900)/2 - 10 = 127.5.
        frontPageRectTransform.anchoredPosition = new Vector2(frontPageRectTransform.anchoredPosition.x + (width2 - anchorPosX)/2 - 10f, frontPageRectTransform.anchoredPosition.y);

        //Infographic
        anchorPosX += 70;

        // The continue button sits 300 left of the final cursor, and the scroll limit is the
        // negated cursor less 820. For example, a cursor of 4000 gives -3180.
        var last_pos = anchorPosX;
        continueBtnRectTransform.anchoredPosition = new Vector2(last_pos - 300f, 0f);

        summaryController.SetMaxScrollXPos(-(last_pos - 820f));  
    }

    /// <summary>
    /// Counts only what is still ungrouped. By the time the Large rule asks, the Large being
    /// grouped has already been removed.
    /// </summary>
    private int NumOfSmallAndMediumsRemainingInArticles()
    {
        var num = 0;
        for(var i = 0; i < articles.Count; i++)
        {
            if(articles[i].SizeType == NewspaperClippingContainer.SizeTypes.Medium || articles[i].SizeType == NewspaperClippingContainer.SizeTypes.Small)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Counts the Larges still in articles, not counting one already taken out for the current
    /// group.
    /// </summary>
    public int NumOfLargeRemainingInArticles()
    {
        var num = 0;
        for(var i = 0; i < articles.Count; i++)
        {
            if(articles[i].SizeType == NewspaperClippingContainer.SizeTypes.Large)
            {
                num++;
            }
        }
        
        return num;  
    }

    /// <summary>
    /// Returns the bound for a ± rotation range: Large 2, Medium 3, Small 6, and 0 for any other
    /// size, so Tall and XL clippings are never rotated.
    /// </summary>
    private float GetMaxClipRotationBySizeType(NewspaperClippingContainer.SizeTypes sizeType)
    {
        float maxRot = 0f;

        if(sizeType == NewspaperClippingContainer.SizeTypes.Large)
        {
            maxRot = 1f;
        }
        else if(sizeType == NewspaperClippingContainer.SizeTypes.Medium)
        {
            maxRot = 1.5f;
        }
        else if(sizeType == NewspaperClippingContainer.SizeTypes.Small)
        {
            maxRot = 3f;
        }

        //Times 2 to simulate +- 
        return maxRot * 2;
    }

    /// <summary>
    /// Returns the first article of that size in list order. Because articles was shuffled, which
    /// one is picked varies from run to run, except in forced mode.
    /// </summary>
    private NewspaperClippingContainer GetNextClippingByType(NewspaperClippingContainer.SizeTypes sizeType)
    {
        for(var i = 0; i < articles.Count; i++)
        {
            if(articles[i].SizeType == sizeType)
            {
                return articles[i];
            }
        }
    
        return null;
    }







    /// <summary>
    /// Single-row layout. Each article except the rescue clipping is placed left to right with a 30
    /// gap and tops alternating between -300 and -100. The corkboard and then the infographic panel
    /// follow, 70 past the last article.
    /// </summary>
    private void LayoutClippingBasic()
    {
        var anchorPosX = 600f;
        var anchorPosY = -100f;

        var gapBetweenArticles = 30f;

        int articleCounter = 0;

        foreach(NewspaperClippingContainer clipping in articles)
        {
            // Skips the rescue clipping, checking both its type and its identity.
            if(clipping.TypeID == RESCUE_TYPE_ID && clipping == rescueNewspaperClipping)
            {
                continue;
            }

            if(articleCounter % 2 == 0)
            {
                anchorPosY = -300f;
            }
            else
            {
                anchorPosY = -100;
            }

            //Snap to within the rows
            if(anchorPosY - clipping.GetHeight() < -530)
            {
                // Raises the top so the bottom sits on -530. For example, a 300-high clipping at
                // -300 would end at -600, so its top becomes -230.
                anchorPosY = -530f + clipping.GetHeight();
            }

            clipping.SetAnchorPos(anchorPosX, anchorPosY);

            anchorPosX += clipping.GetWidth() + gapBetweenArticles;

            articleCounter++;
        }

        //Corkboard - Min Width
        corkBackgroundPlacer.CreateMinWidth(anchorPosX);

        //Infographic
        anchorPosX += 70;

        var infographicPos = infographicPanelRectTransform.anchoredPosition;
        infographicPos.x = anchorPosX;
        infographicPanelRectTransform.anchoredPosition = infographicPos;
    }

    /// <summary>
    /// Packs articles into 700-wide columns of columnHeight, tracking which quarters of the current
    /// column are taken. A clipping wider than half a column takes the top or bottom half, or the
    /// whole column when it is also taller than half. A narrower tall one takes the left or right
    /// half, and the rest take the next free quarter. A column that fills up, or cannot hold the
    /// next piece, advances columnIndex.
    /// </summary>
    private void LayoutClippings()
    {
        var columnIndex = 0;

        var topLeft = false;
        var topRight = false;
        var bottomLeft = false;
        var bottomRight = false;


        foreach(NewspaperClippingContainer clipping in articles)
        {
            var clippingHeight = clipping.GetHeight();

            //if can fill full width
            if(clipping.GetWidth() > columnWidth * 0.5f)
            {
                if(clippingHeight > columnHeight * 0.5f)
                {
                    //this means the others are full
                    if(topLeft || topRight || bottomLeft || bottomRight) 
                    {
                        // A whole-column piece cannot share, so a partly used column is skipped.
                        // The piece fills the next column, and the index then moves past it.
                        columnIndex++;
                        CenterRandomWithinWholeColumn(columnIndex, clipping);
                        columnIndex++;

                        topLeft = false;
                        topRight = false;
                        bottomLeft = false;
                        bottomRight = false;
                    }
                    else
                    {
                        CenterRandomWithinWholeColumn(columnIndex, clipping);
                        columnIndex++;
                    }
                }
                else if(topLeft || topRight)
                {
                    //this means the others are full
                    if(bottomLeft || bottomRight)
                    {
                        // With both the top and the bottom used, the wide piece opens the top half
                        // of a new column.
                        columnIndex++;
                        topLeft = true;
                        topRight = true;
                        bottomLeft = false;
                        bottomRight = false;
                        CenterRandomWithColumnTop(columnIndex, clipping); //move to next empty spot
                    }
                    else
                    {
                        bottomLeft = true;
                        bottomRight = true;
                        CenterRandomWithColumnBottom(columnIndex, clipping);
                    }
                }
                else
                {
                    topLeft = true;
                    topRight = true;
                    CenterRandomWithColumnTop(columnIndex, clipping);
                }
            }
            //if can fill half width and full height
            else if(clipping.GetHeight() > columnHeight * 0.5f)
            {
                Debug.Log("Get Clipping Height:" + clipping.GetHeight() + " vs:" + (columnHeight * 0.5f));

                //this means the others are full
                if(topLeft || bottomLeft)
                {                    
                    if(topRight || bottomRight)
                    {
                        // With both the left and the right used, the tall piece opens the left
                        // half of a new column.
                        columnIndex++;
                        topLeft = true;
                        bottomLeft = true;
                        topRight = false;
                        bottomRight = false;
                        CenterRandomWithColumnLeft(columnIndex, clipping);
                    }
                    else
                    {
                        topRight = true;
                        bottomRight = true;
                        CenterRandomWithColumnRight(columnIndex, clipping);
                    }
                }
                else
                {
                    topLeft = true;
                    bottomLeft = true;
                    CenterRandomWithColumnLeft(columnIndex, clipping);
                }
            }
            //We're at the 'inch'case :)
            else if(!topLeft)
            {
                topLeft = true;
                CenterRandomWithQuadTopLeft(columnIndex, clipping);
            }
            else if(!topRight)
            {
                topRight = true;
                CenterRandomWithQuadTopRight(columnIndex, clipping);
            }
            else if(!bottomLeft)
            {
                bottomLeft = true;
                CenterRandomWithQuadBottomLeft(columnIndex, clipping);
            }
            else if(!bottomRight)
            {
                bottomRight = true;
                CenterRandomWithQuadBottomRight(columnIndex, clipping);
            }
            else //Another inch one on the newspaper page
            {
                columnIndex++;
                topLeft = true;
                topRight = false;
                bottomLeft = false;
                bottomRight = false;
                CenterRandomWithQuadTopLeft(columnIndex, clipping);
            }

            //Column is full, move to the next one
            if(topLeft && topRight && bottomLeft && bottomRight)
            {
                topRight = false;
                topLeft = false;
                bottomRight = false;
                bottomLeft = false;
                columnIndex++;
            }
        }
    }

    /// <summary>
    /// Picks a random spot inside the whole column. x runs from the column's left edge across the
    /// spare width, and y runs from 0 down across the spare height. For example, column 1 with a
    /// 300-wide clipping gives x between 700 and 1100.
    /// </summary>
    private void CenterRandomWithinWholeColumn(int columnIndex, NewspaperClippingContainer clipping)
    {        
        var offsetX = columnIndex * columnWidth;
        var offsetY = 0f;
        var wRange = columnWidth - clipping.GetWidth();
        var hRange = columnHeight - clipping.GetHeight();
        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Same random placement, limited to the top half: the height range is half the column minus
    /// the clipping height.
    /// </summary>
    private void CenterRandomWithColumnTop(int columnIndex, NewspaperClippingContainer clipping)
    {        
        var offsetX = columnIndex * columnWidth;
        var offsetY = 0f;
        var wRange = columnWidth - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();

        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;

        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Bottom half, starting half the column height down.
    /// </summary>
    private void CenterRandomWithColumnBottom(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = columnIndex * columnWidth;
        var offsetY = -(columnHeight * 0.5f);
        var wRange = columnWidth - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();

        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;

        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Left half, with a width range of 350 minus the clipping width across the full height.
    /// </summary>
    private void CenterRandomWithColumnLeft(int columnIndex, NewspaperClippingContainer clipping)
    {        
        var offsetX = columnIndex * columnWidth;
        var offsetY = 0;
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = columnHeight - clipping.GetHeight();

        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Right half, starting 350 into the column.
    /// </summary>
    private void CenterRandomWithColumnRight(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = (columnIndex * columnWidth) + (columnWidth * 0.5f);
        var offsetY = 0f;
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = columnHeight - clipping.GetHeight();
        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Top-left quarter, with both ranges halved.
    /// </summary>
    private void CenterRandomWithQuadTopLeft(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = columnIndex * columnWidth;
        var offsetY = 0;
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();

        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Top-right quarter, starting 350 into the column at y 0.
    /// </summary>
    private void CenterRandomWithQuadTopRight(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = (columnIndex * columnWidth) + (columnWidth * 0.5f);
        var offsetY = 0f;
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();

        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Bottom-left quarter, starting half the column height down.
    /// </summary>
    private void CenterRandomWithQuadBottomLeft(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = columnIndex * columnWidth;
        var offsetY = -(columnHeight * 0.5f);
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();
        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Bottom-right quarter, offset by 350 across and half the column height down.
    /// </summary>
    private void CenterRandomWithQuadBottomRight(int columnIndex, NewspaperClippingContainer clipping)
    {
        var offsetX = (columnIndex * columnWidth) + (columnWidth * 0.5f);
        var offsetY = -(columnHeight * 0.5f);
        var wRange = (columnWidth * 0.5f) - clipping.GetWidth();
        var hRange = (columnHeight * 0.5f) - clipping.GetHeight();
        var pX = offsetX + wRange * UnityEngine.Random.value;
        var pY = offsetY - hRange * UnityEngine.Random.value;
        clipping.SetAnchorPos(pX, pY);
    }

    /// <summary>
    /// Holds the zoomed-in view for 2 seconds, then grows orthographicSize by 0.9 per second each
    /// frame until it reaches the target. It sets the exact target and only then calls
    /// SetZoomOutComplete. For example, going from 0.934 to 2.734 takes about 2 more seconds.
    /// </summary>
    IEnumerator ZoomOut(float finalOrthographicSize)
    {
        yield return new WaitForSeconds(2f);

        float speed = 0.9f;
         
        while(primaryCamera.orthographicSize < finalOrthographicSize)
        {
            yield return null;

            primaryCamera.orthographicSize += Time.deltaTime * speed;
        }

        // The last frame's step can pass the target, so the size is set to the exact target.
        primaryCamera.orthographicSize = finalOrthographicSize;


        summaryController.SetZoomOutComplete();
    }

    #endregion
}
