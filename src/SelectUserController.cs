/*
 * Lists saved users as buttons in a UITable, highlights the current one and lets the player
 * select, add or delete users. Each button is named after its user and name2button maps names to
 * buttons; every change is saved through LevelManager and the list rebuilt. While the add or
 * delete window is open, selection and the other window are blocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SelectUserController : MonoBehaviour {


	public GameObject userButtonPrefab;
	public GameObject container;
	public float yDisplacement=0.25f;
	public UIScrollView scrollview;
	public Color selectedColor=new Color(0f,0f,0f,0.5f);
	public GameObject createUserWindow;
	public GameObject deleteUserWindow;

	private RythmUsers users;

	/// <summary>
	/// Delete button hidden on the last selected user, shown again when the selection moves.
	/// </summary>
	private GameObject prevgbutton;
	/// <summary>
	/// Highlighted sprite and its color from before highlighting, restored when the selection
	/// moves.
	/// </summary>
	private UISprite prevbutton;
	private Color prevColor;
	private Dictionary<string,GameObject> name2button=new Dictionary<string, GameObject>();
	/// <summary>
	/// Name recorded by DeleteUser and acted on by DoDelete.
	/// </summary>
	private string userToDelete;

	private bool inAdd;
	private bool inDelete;

	// Use this for initialization
	void Start () {
		users = LevelManager.GetUsers ();
		CreateButtons (users);
	}
	
	void DeletePreviousButtons(){
		UITable table = container.GetComponent<UITable> ();
		// Destroy takes effect at the end of the frame, so childCount stays fixed during this
		// loop.
		for (int i=0; i<table.transform.childCount; i++) {
				Object.Destroy( table.transform.GetChild (i).gameObject);
		}

	}

	void CreateButtons(RythmUsers rythmUsers){
		float y =0;

		DeletePreviousButtons ();

		Debug.Log ("Current Selected:"+rythmUsers.currentUser.name);

		name2button.Clear();
		foreach (RythmUser user in rythmUsers.users) {
						GameObject go = NGUITools.AddChild (container, userButtonPrefab);
						// Users with the same name share one entry; the later button replaces the
						// earlier one.
						name2button[user.name]=go;
						go.SetActive (true);
						go.name=user.name;
						UILabel label=go.GetComponentInChildren<UILabel>();
						if(label!=null){
							label.text=user.name;
						}

						if(user.name.Equals(users.currentUser.name)){
							this.SetSelected(go);
						}

						UIEventListener listener = go.GetComponentInChildren<UIEventListener> ();
						if (listener != null) {
								listener.onClick += this.SetSelected;
						}

						// The delete button sits at Sprite/DeleteButton; DeleteUser climbs two
						// parents from it to the button root to read the user name.
						GameObject deleteButton = go.transform.FindChild ("Sprite/DeleteButton")
						.gameObject;
						UIEventListener deleteListener = deleteButton.GetComponent<UIEventListener> ();
						if (deleteListener != null) {
								deleteListener.onClick += this.DeleteUser;		
						}

						UITable table = container.GetComponent<UITable> ();
						if (table != null) {
								table.repositionNow=true;
						}
						y += yDisplacement;	
				}

	}

	public void SetSelected(GameObject go){
		if (inAdd || inDelete)
						return;
				// Scrolls so the chosen button lines up with this controller's position.
				scrollview.MoveAbsolute (this.transform.position - go.transform.position);

				scrollview.UpdatePosition ();

				UISprite sprite = go.GetComponentInChildren<UISprite>();
				// The sprite's parent is the button root, whose name is the user name.
				GameObject goValue = sprite.transform.parent.gameObject;

				RythmUser rythmUser = null;
				for(int i=0;i<users.users.Count;i++){
						if(users.users[i].name.Equals(goValue.name)){
							rythmUser=users.users[i];	
							break;
						}
						
				}

				// Saves only when the chosen user differs from the current one.
				if(rythmUser!=null&&rythmUser!=users.currentUser){	
					users.currentUser = rythmUser;
					LevelManager.SaveUsers(users);
				}
				if (sprite != null) {
						if (prevbutton != null) { 
								prevbutton.color = prevColor;
						}
						prevColor = sprite.color;

						sprite.color = selectedColor;
						prevbutton = sprite;
				}
				// The previous user's delete button is shown again and the selected user's hidden,
				// so the current user has no delete button.
				if (prevgbutton != null) {
						prevgbutton.SetActive (true);
				}
				
				Transform delete = go.transform.FindChild ("Sprite/DeleteButton");
				
				// Covers go being the Sprite child rather than the button root.
				if(delete==null){
					delete=go.transform.FindChild ("DeleteButton");	
				}
				
				delete.gameObject.SetActive (false);
		
				this.prevgbutton = delete.gameObject;
		
	}

	public void SubmitUser(){}
	
	public void DeleteUser(GameObject go){
		userToDelete = go.transform.parent.parent.name;
		
	}
	public void DoDelete(){
		if (userToDelete == null) {
			return;	
		}
		StartCoroutine (DoDeleteCoroutine ());
	}
	
	public IEnumerator DoDeleteCoroutine(){
		
		// The index advances only when nothing was removed, since removal shifts the next entry
		// into slot i; every entry with the name goes.
		for (int i=0; i<users.users.Count; ) {
			if (users.users [i].name.Equals (userToDelete)){
				users.users.Remove (users.users [i]);
			}else{
				i++;
			}
		}
		
		LevelManager.SaveUsers (users);
		
		CreateButtons (users);

		
		// Waits one frame so the buttons destroyed in CreateButtons are gone before selecting.
		yield return null;

		SetSelected (name2button [users.currentUser.name]);

	}
	
	public void AddUser (string username){
				
		// An existing name selects that user instead of adding a duplicate.
		if(name2button.ContainsKey(username)){
			SetSelected (name2button[username]);
			return ;
		}
		
		
		StartCoroutine (CreateUser (username));
		
	}
	private IEnumerator CreateUser(string username){
		RythmUser newUser = new RythmUser ();
		newUser.name = username;
		users.users.Add (newUser);
		LevelManager.SaveUsers(users);
		CreateButtons (users);

		yield return null;
		
		
		
		SetSelected (name2button[username]);
	}

	public void ExitSelectUser(){
		
		Application.LoadLevel("main_menu");

	}
	
	public void ButtonAddPressed(){
		if (inDelete) {
						return;		
				}
				
		// Each press toggles the window; the new state is passed to its animation after its labels
		// are localized.
		inAdd=!inAdd;
		
		createUserWindow.gameObject.SetActive(true);
		
		
		UILabelLocalization.LocalizeLabels(createUserWindow.GetComponentsInChildren<UILabel>());
		createUserWindow.GetComponent<UIPlayAnimation>().Play(inAdd);
		
	}
	public void ButtonDeletePressed(){
		if (inAdd) {
						return;		
				}
		
		inDelete=!inDelete;

		deleteUserWindow.gameObject.SetActive(true);
		
		
		UILabelLocalization.LocalizeLabels(deleteUserWindow.GetComponentsInChildren<UILabel>());
		deleteUserWindow.GetComponent<UIPlayAnimation>().Play(inDelete);
	}

}
