using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BikeInventoryController : MonoBehaviour {

	private GameObject loadingText;
	public BikePrefab[] bikes;
	public AudioClip posMoveSound, addCashSound, spendCashSound, selectBikeSound;
	// object that we are instantiating
	public GameObject prefab;
	public float prefabSpacing;
	public GameObject nextArrow, prevArrow;
	private audioFade audFade;

	[HideInInspector]
	public bool garageIsActive = false;
	//StoryMap
	public StoryMap storyMap;
	
	// initial position of this script / scroll view
	private Vector3 initialPos;
	// bike that is currently active (key used to get bike prefab name)
	private BikePrefab activeBike;
	// cur text mesh so we have less code access to text meshes
	private TextMesh curPriceTextMesh, curBuyButtonTextMesh;
	// so ui object are not weird angled
	private Quaternion curRotation = Quaternion.Euler(0f, 0f, 0f);
	// total number of bikes
	private int numOfBikes;
	// spots in inventory that we see (0 is the first)
	private int inventoryPos;

	// bike prefab inventory object
	private GameObject curPrefab;

	// parent inventory object
	private Transform bikeInventory, curBuyButtonObject;

	// time to next wiggle
	private float nextWiggleTime;

	// false until we initalize our ui bikes
	private bool spawnedUi = false;

	// Story until SetCurrentGameMode, as when Story was the enum's first (default) value.
	private GameMode curGameMode = GameMode.Story;

	private StoryPlayButton storyPlayButton;

	private bool cantAffordItemDialogResult = false;
	private bool wantToBuyBikeResult;
	
	public virtual void Update() {
		if(garageIsActive) {
			// wiggle the button (if the pos is reset then wiggle after a few seconds)
			if(Time.timeSinceLevelLoad >= nextWiggleTime) {
				// Only wiggle the button when pressing it would do something: the bike is owned or
				// affordable with saved cash.
				if(bikes[inventoryPos].isBought || bikes[inventoryPos].price <= PlayerPrefs.GetInt("PlayerCash", 0)) {
					Transform buyButton = bikes[inventoryPos].uiObject.transform.Find("Buy");
                    StartCoroutine(GarletecUtils.Wiggle(buyButton));
                    // Re-arm the wiggle every five seconds; UpdateArrows resets this so a new
                    // position wiggles at once.
                    nextWiggleTime = Time.timeSinceLevelLoad + 5;
				}
			}
			
			// allow finger swipe of store
            if (Input.touchCount == 1) {
                if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					// inTouch latches one page step per touch, so a long drag moves one bike, not
					// one per frame.
					if(!inTouch) {
	                    touchDeltaPos1 = Input.GetTouch(0).deltaPosition;
	                    // A leftward drag of more than 30 pixels with under 60 pixels of vertical
	                    // movement counts as a swipe; steeper drags are ignored.
	                    if (touchDeltaPos1.x < -30 && touchDeltaPos1.y < 60 && touchDeltaPos1.y > -60 && !inTouch) {
	                        NextLeft();
							inTouch = true;
	                    }
	                    if (touchDeltaPos1.x > 30 && touchDeltaPos1.y < 60 && touchDeltaPos1.y > -60 && !inTouch) {
	                        NextRight();
							inTouch = true;
	                    }
					} 
                }
            }
            // Lifting every finger clears the latch so the next swipe can page again.
            if(Input.touchCount == 0) {
            	inTouch = false;
			}
		}
	}

	public virtual void Awake() {
		audFade = Camera.main.GetComponent(typeof (audioFade)) as audioFade;
	}

	public virtual void SetCurrentGameMode(GameMode mode) {
		curGameMode = mode;
	}
	
	/// <summary>
	/// Load ownership from PlayerPrefs before SetActiveBike, which only accepts bought bikes.
	/// </summary>
	public virtual void Start() {
		foreach(BikePrefab bike in bikes) {
			bike.isBought = IsBikeBought(bike);
		}
		// default bike is always bought
		bikes[0].isBought = true;
		
		// for the next / prev arrows
		initialPos = transform.localPosition;
		// currently active bike is default bike
		inventoryPos = 0;

		// default bike is always bought
		PlayerPrefs.SetInt("BikeBought_default", 1);
		
		// A saved bike that is unknown or not bought falls back to bikes[0] inside SetActiveBike.
		SetActiveBike(PlayerPrefs.GetString("CurActiveBike", "default"), false);
		
		// Runs after SetActiveBike because UpdateBikeUi sets numOfBikes and inventoryPos, which
		// the arrow checks read.
		UpdateArrows();

		storyPlayButton = (StoryPlayButton)GameObject.FindWithTag("StoryPlayButton").GetComponent(typeof(StoryPlayButton));
		storyPlayButton.bikeInventoryController = this;
	}

	public virtual void ActivateGarage() {
		garageIsActive = true;
	}
	
	public virtual void DeactivateGarage() {
		garageIsActive = false;
	}

	/// <summary>
	/// Scrolls the garage away, fades audio, waits 1.5 seconds, then loads scene index 2; the null
	/// yield lets the activity indicator show before the blocking load.
	/// </summary>
	public virtual IEnumerator PlayNow() {
		GarageObject garage = (GarageObject)GameObject.FindObjectOfType(typeof(GarageObject));
		switch(curGameMode) {
		case GameMode.Story:
			garage.ScrollDown(0.7f);
			PlayCurrentBikeRev();
			break;
		case GameMode.Survival:
			garage.ScrollDown(0.35f);
			break;
		}
		audFade.StartCoroutine(audFade.VolDown(0));
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(1f);
		DeviceUtils.ShowActivityIndicator(true);
        yield return null;
        Application.LoadLevel(2);
	}

	public virtual void OpenStoryMap() {
		GarageObject garage = (GarageObject)GameObject.FindObjectOfType(typeof(GarageObject));
		if(storyMap == null) {
			storyMap = (StoryMap)GameObject.FindObjectOfType(typeof(StoryMap));
		}
		storyMap.StartCoroutine(storyMap.LoadCurrentMap());
		garage.StartCoroutine(garage.ScrollUp());
	}

	/// <summary>
	/// The break keeps the first bought match; activeBike keeps its old value when nothing matches,
	/// so the null fallback only applies on the first call.
	/// </summary>
	public virtual void SetActiveBike(string bikeId, bool playSelectSound) {
		int index = 0;
		foreach(BikePrefab bike in bikes) {
			if(bike.id == bikeId) {
				if(bike.isBought) {
					// set the new bike settings
					inventoryPos = index;
					activeBike = bike;
					break;
				}
			}
			index++;
		}
		// Also persists the choice, so the saved bike is always one that passed the bought check
		// or the default.
		if(activeBike == null) {
			PlayerPrefs.SetString("CurActiveBike", "default");
			activeBike = bikes[0];
		} else {
			PlayerPrefs.SetString("CurActiveBike", activeBike.id);
		}
		
		// set the active bike prefab (used in stage)
		PlayerPrefs.SetString("CurActiveBikePrefab", activeBike.prefabName);

		// Select sounds are suppressed while the garage is hidden, such as during Start.
		if(garageIsActive) {
			if(playSelectSound) {
				audio.PlayOneShot(activeBike.uiSelectSound);
			}
		}
		
		// update the inventory ui to show the new bike
		UpdateBikeUi();
	}
	
	// get spacing magic so we initialize all out bikes and display the current bike if it's the first time
	public virtual void UpdateBikeUi() {
		bikeInventory = (Transform)GameObject.FindWithTag("BikeInventory").GetComponent(typeof(Transform));
		
		// Local position of the first item; each later item sits prefabSpacing further along x.
		Vector3 itemPosition = new Vector3(0.491f, -0.97f, -0.006f);
		
		// set next initialScale
		Renderer bikePicture = null;
		JPGImage bikeJpgPicture = null;
		TextMesh bikeName = null;
		TextMesh bikeDescription = null;
		TextMesh bikeDescriptionBackground = null;
		TextMesh bikeClass = null;
		int activeIndex = 0;
		
		for(int i = 0; i < bikes.Length; i++) {
			if(activeBike == bikes[i]) {
				activeIndex = i;
			}
			
			// if it's first time (not spawned bike ui yet), spawn everything and set everything
			if(!spawnedUi) {
				// instatiate bike inventory item 
				curPrefab = (GameObject)Loader.Instantiate(prefab, Vector3.zero, curRotation);
				// set the bike prefab itself so we don't have to get it later
				bikes[i].uiObject = curPrefab;
				// set parent
				curPrefab.transform.parent = bikeInventory;
				// set local position
				curPrefab.transform.localPosition = itemPosition;
				// set local rotation
				curPrefab.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				bikePicture = curPrefab.transform.Find("BikePicture").gameObject.renderer;
                bikeJpgPicture = (JPGImage)curPrefab.transform.Find("BikeJpeg").GetComponent(typeof(JPGImage));
        		// get text mesh for name (Is a prefab so always assumed to have name, description, class, and price text objects)
				bikeName = (TextMesh)curPrefab.transform.Find("Name").GetComponent(typeof(TextMesh));
				bikeDescription = (TextMesh)curPrefab.transform.Find("Description").GetComponent(typeof(TextMesh));
				bikeDescriptionBackground = (TextMesh)curPrefab.transform.Find("DescriptionBackground").GetComponent(typeof(TextMesh));
				bikeClass = (TextMesh)curPrefab.transform.Find("Class").GetComponent(typeof(TextMesh));
        		// set pictures (all params exist)
        		bikePicture.material = bikes[i].bikePicture;
        		bikeJpgPicture.SetImage(bikes[i].bikeJpegName, false);
                // An empty JPEG name means use the material picture instead of loading the image.
                if(bikeJpgPicture.GetImageName() != string.Empty) {
                    bikeJpgPicture.Load();
                    bikePicture.gameObject.active = false;
                } else {
                    bikeJpgPicture.gameObject.active = false;
                    bikePicture.gameObject.active = true;
                }
        		bikeName.text = bikes[i].name;
        		bikeClass.text = bikes[i].bikeClass.ToString();
        		bikeDescription.text = GarletecUtils.WordWrapText(bikes[i].description, 28);
        		bikeDescriptionBackground.text = GarletecUtils.WordWrapText(bikes[i].description, 28);
				curBuyButtonObject = curPrefab.transform.Find("Buy");
				// so we have the x pos
				bikes[i].buttonPositionX = curBuyButtonObject.localPosition.x;
				
				// move the position right by one spacing for the next item
				itemPosition.x += prefabSpacing;
			} else {
				curPrefab = bikes[i].uiObject;
				curBuyButtonObject = curPrefab.transform.Find("Buy");
			}	

			curBuyButtonTextMesh = (TextMesh)curBuyButtonObject.GetComponent(typeof(TextMesh));
			curPriceTextMesh = (TextMesh)curPrefab.transform.Find("Price").GetComponent(typeof(TextMesh));
			Transform lockIcon = curPrefab.transform.Find("LockIcon");
			
			// show lock and price only for bikes not bought yet
			if(bikes[i].isBought) {
				lockIcon.gameObject.active = false;
				curPriceTextMesh.text = string.Empty;
			} else {
				lockIcon.gameObject.active = true;
				curPriceTextMesh.text = "$" + bikes[i].price;
			}
			
			// Handle Price vs trial text
			if(bikes[i].isBought) {
				Vector3 buttonPos = curBuyButtonObject.localPosition;
				// Bought bikes have the button shifted by 0.076 from its original x, for example
				// 0.2 becomes 0.276.
				buttonPos.x = bikes[i].buttonPositionX + 0.001f + 0.075f;
				curBuyButtonObject.localPosition = buttonPos;
				curBuyButtonTextMesh.text = "Ride!";
                StartCoroutine(GarletecUtils.Wiggle(curBuyButtonTextMesh.transform));
			} else {
				curBuyButtonTextMesh.text = "Buy";
			}
		}

		// spawn first item inside dispaly, set the active bike to left most position
		if(!spawnedUi) {
			numOfBikes = bikes.Length;
			inventoryPos = activeIndex;
			transform.localPosition = new Vector3(initialPos.x + (prefabSpacing * inventoryPos), transform.localPosition.y, transform.localPosition.z);
		}
		
		// above code should no longer be ran
		spawnedUi = true;
	}

	/// <summary>
	/// Result stays false, so the add-cash branch in BuyOrSelectBike never runs.
	/// </summary>
	public virtual IEnumerator CantAffordItemDialog() {
		yield return null;
		cantAffordItemDialogResult = false;
	}

	/// <summary>
	/// Result is always true, so buying needs no confirmation.
	/// </summary>
	public virtual IEnumerator WantToBuyBikeDialog(string name, int price) {
		wantToBuyBikeResult = true;
		yield return null;
	}
	
	public virtual void AddCash() {
		PlayerPrefs.SetInt("PlayerCash", PlayerPrefs.GetInt("PlayerCash", 0) + 10000);
		audio.PlayOneShot(addCashSound);
	}

	public virtual void BoughtBucks() {
        audio.PlayOneShot(addCashSound);
	}
	
	/// <summary>
	/// No lower bound here; callers check the price against cash first.
	/// </summary>
	public virtual void SpendCash(int amount) {
		PlayerPrefs.SetInt("PlayerCash", PlayerPrefs.GetInt("PlayerCash", 0) - amount);
		audio.PlayOneShot(spendCashSound);
	}
	
	/// <summary>
	/// Owned bike: select it and start the current mode. Otherwise buy it if cash covers the price,
	/// which also makes it active.
	/// </summary>
	public virtual IEnumerator BuyOrSelectBike() {
		if(bikes[inventoryPos].isBought) {
			SetActiveBike(bikes[inventoryPos].id, true);
			switch(curGameMode) {
			case GameMode.Story:
				OpenStoryMap();
				// GameMode is stored as 1 for story and 0 for survival for the next scene to read.
				PlayerPrefs.SetInt("GameMode", (int)GameMode.Story);
				break;
			case GameMode.Survival:
				StartCoroutine(PlayNow());
				PlayerPrefs.SetInt("GameMode", (int)GameMode.Survival);
				break;
			}
		} else {
			int cashAvailable = PlayerPrefs.GetInt("PlayerCash", 0);
			if(cashAvailable < bikes[inventoryPos].price) {
				yield return StartCoroutine(CantAffordItemDialog());
				if(cantAffordItemDialogResult == true) {
					AddCash();
				}
			} else {
				// has to be unbought (already taken care of not bought case above)
				if(!bikes[inventoryPos].isBought) {
					yield return StartCoroutine(WantToBuyBikeDialog(bikes[inventoryPos].name, bikes[inventoryPos].price));
					if(wantToBuyBikeResult == true) {
						SpendCash(bikes[inventoryPos].price);
						SetBikeBought(bikes[inventoryPos]);
						SetActiveBike(bikes[inventoryPos].id, false);
					}
				}
			}
		}
	}

    public virtual bool IsBikeBought(BikePrefab bike) {
		string key = string.Format("BikeBought_{0}", bike.id);
		// Ownership is an int flag keyed by bike id; anything but 1 counts as not bought.
		return PlayerPrefs.GetInt(key, 0) == 1 ? true : false;
	}

	public virtual void SetBikeBought(BikePrefab bike) {
		// playerprefs save that this bike is bought
		bike.isBought = true;
		string key = string.Format("BikeBought_{0}", bike.id);
		PlayerPrefs.SetInt(key, 1);
	}

	private Vector2 touchDeltaPos1;
	private bool inTouch = false;
	
	/// <summary>
	/// Moves only x from start to end over duration seconds; the clamp ensures the last frame lands
	/// exactly on end.
	/// </summary>
	public virtual IEnumerator Scroll(float start, float end, float duration, bool smooth) {
		float startTime = Time.timeSinceLevelLoad;
		while(true) {
			float time = Mathf.Clamp((Time.timeSinceLevelLoad - startTime) / duration, 0f, 1f);
			if(smooth) {
				transform.localPosition = new Vector3(Mathf.SmoothStep(start, end, time), transform.localPosition.y, transform.localPosition.z);
			} else {
				transform.localPosition = new Vector3(Mathf.Lerp(start, end, time), transform.localPosition.y, transform.localPosition.z);
			}
			if(time >= 1f) {
				break;
			}
			yield return null;
		}	
	}

	public virtual void UpdateArrows() {
		if(inventoryPos >= numOfBikes - 1) {
			nextArrow.active = false;
		} else {
			nextArrow.active = true;
		}
		
		if(inventoryPos <= 0) {
			prevArrow.active = false;
		} else {
			prevArrow.active = true;
		}
		
		// Setting this to now makes the buy button wiggle immediately at the new position.
		nextWiggleTime = Time.timeSinceLevelLoad;
	}
	
	public virtual void PlayCurrentBikeRev() {
		audio.clip = bikes[inventoryPos].uiSelectSound;
		audio.Play();
	}
	
	/// <summary>
	/// Left swipe advances to the next index; the strip offset is prefabSpacing times inventoryPos.
	/// </summary>
	public virtual void NextLeft() {
		if(inventoryPos >= numOfBikes - 1) {
			return;
		}
		inventoryPos++;
		// Scroll starts from the current x, so a swipe during a running scroll continues from
		// where it is.
		StartCoroutine(Scroll(transform.localPosition.x, initialPos.x + (prefabSpacing * inventoryPos), 0.1f, true));
		UpdateArrows();
		audio.clip = bikes[inventoryPos].uiSelectSound;
		audio.Play();
	}
	
	public virtual void NextRight() {
		if(inventoryPos <= 0) {
			return;
		}
		inventoryPos--;
		StartCoroutine(Scroll(transform.localPosition.x, initialPos.x + (prefabSpacing * inventoryPos), 0.1f, true));
		UpdateArrows();
		audio.clip = bikes[inventoryPos].uiSelectSound;
		audio.Play();
	}
}
