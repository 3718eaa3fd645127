/*
 * Tracks hit points plus a short window after each hit in which only the part of a new hit that
 * exceeds damage already taken is applied. The component disables itself while idle, so Update
 * runs only to count that window down. Health at zero or below sends OnDie, spawns the optional
 * corpse and destroys the object if destroyObject is set.
 */
using UnityEngine;

public class Health : MonoBehaviour {
	public int health=1;
	public int maxHealth=100;
	public bool destroyObject=true;

	public float timeout=3f;
		
	public bool invulnerable=false;
	
	public GameObject corpse;
	
	private float invulnerability=0;
	private int damageSuffered=0;
	
	
	
	public void Start(){
		this.enabled=false;
	}
	
	public void ResetValues(){
		damageSuffered=0;
		invulnerability=0;
		maxHealth=100;
		health=100;
	}
	public void Update(){
		
		invulnerability-=Time.deltaTime;	
		
		
		if(invulnerability<0){
			invulnerability=0f;
			damageSuffered=0;
			this.enabled=false;
			
			
		}
		
		
		
		
		
	}
	
	public void SetInvulnerability(float time){
		this.enabled=true;
		invulnerability=time;
		// int.MaxValue makes every hit in this window count as already taken, so none gets
		// through.
		damageSuffered=int.MaxValue;
	}
	
	
	public void Damage(int damage){
		if(invulnerable){
			return ;
				
		}
		
		int damageTaken=calculateDamageTaken(damage);
		if(damageTaken>0){
			this.enabled=true;
			receiveDamage(damageTaken);
		}
		
		
	}
	
	private int calculateDamageTaken(int damage){
		
		int damageTaken=0;
		
		// Example: a 3-damage hit opens a timeout-long window with 3 suffered; a 5-damage hit
		// inside it deals 2, a 2-damage hit deals nothing.
		if(invulnerability>0 && damage<=damageSuffered){
			return 0;
		}
		
		if(invulnerability>0 && damage>damageSuffered){
			damageTaken=damage-damageSuffered;	
		}else{
			damageTaken=damage;	
		}
		return damageTaken;
	
	}
	private void receiveDamage(int damage){
			
		// Receivers get OnDamageTaken before health is reduced.
		this.SendMessage("OnDamageTaken",SendMessageOptions.DontRequireReceiver);
		invulnerability=timeout;
		health-=damage;	
		
		damageSuffered+=damage;
		if(health<=0){
			Die();
		}
		
	}
		
	
	public void Heal(int health){
		this.health=Mathf.Clamp(this.health+health,0,maxHealth);
	}
	
	public void Die(){
		this.SendMessage("OnDie",SendMessageOptions.DontRequireReceiver);
		
		Corpse.PutCorpse(this.gameObject,corpse,this.transform.position);
		
		if(destroyObject){
			GameObject.Destroy(this.gameObject);
		}else{
				//Do nothing
		}
	}
	
	
}
