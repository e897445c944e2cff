/*
 * Resolves what a bullet hit, whether reported by ControlPlayerTankPhysics.HandleBullets or by its
 * own trigger. The target's tag decides the result. A player gets an explosion and a hit, while
 * bullets and rockets are ignored. Turrets, enemy tanks, static tanks and spiral eyes get an
 * explosion, a score popup, score and a forwarded hit, but the last three only when the shooter ID
 * is 1 or 2. Anything else counts as a barrier hit. The bullet itself is never destroyed here.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HandleBulletCollision : MonoBehaviour
{
public GameObject barrierExplosion;
public GameObject playerExplosion;
/// <summary>
/// Stays 0 until SetShooterID is called, which blocks damage to enemy tanks and spiral eyes.
/// </summary>
private int shooterID;
private GameObject gameDescriptor;
private HandleGameDescriptor handleGameDescriptorComponent;
public virtual void Start(){
gameDescriptor = GameObject.Find("GameDescriptor");
handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
}
public virtual void OnTriggerEnter(Collider other){
HandleCollisionContact(other);
}
public virtual void HandleCollisionContact(Collider collisionInfo){
if (gameObject) {
if (collisionInfo.tag == "Player") {
Instantiate(playerExplosion, transform.position, transform.rotation);
var playerPhysicsComponent = (ControlPlayerTankPhysics)collisionInfo.gameObject.GetComponent(typeof(ControlPlayerTankPhysics));
playerPhysicsComponent.HandleBulletHit();
} else {
// Returns before the ufoBomb check, so hitting a bullet or rocket never reports the ufo bomb.
if ((collisionInfo.tag == "bullet") || (collisionInfo.tag == "rocket")) {
return;
} else {
if (collisionInfo.tag == "enemyTurretRotate") {
Instantiate(playerExplosion, collisionInfo.gameObject.transform.position, collisionInfo.gameObject.transform.rotation);
// Popup scores are 50 for turrets, 200 for tanks, 100 for static tanks and 500 for spiral eyes.
handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
var shootingTurretComponent = (HandleRotatingTurretShootingAim)collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretShootingAim));
shootingTurretComponent.HandleBulletHit(shooterID);
} else {
if (collisionInfo.tag == "enemyMissileTurretRotate") {
Instantiate(playerExplosion, collisionInfo.gameObject.transform.position, collisionInfo.gameObject.transform.rotation);
handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
var missileTurretComponent = (HandleRotatingTurretMissileAim)collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretMissileAim));
missileTurretComponent.HandleBulletHit(shooterID);
} else {
// An enemyTank hit from shooter 0 falls through to the barrier branch below.
if ((collisionInfo.tag == "enemyTank") && ((shooterID == 1) || (shooterID == 2))) {
Instantiate(playerExplosion, collisionInfo.gameObject.transform.position, collisionInfo.gameObject.transform.rotation);
handleGameDescriptorComponent.DisplayScore(200, collisionInfo.gameObject.transform);
handleGameDescriptorComponent.ScoreEnemyTankHit(shooterID);
var playerTankComponent = (HandleEnemyTank)collisionInfo.gameObject.GetComponent(typeof(HandleEnemyTank));
playerTankComponent.HandleBulletHit(shooterID);
}
else {
if ((collisionInfo.tag == "staticEnemyTank") && ((shooterID == 1) || (shooterID == 2))) {
Instantiate(playerExplosion, collisionInfo.gameObject.transform.position, collisionInfo.gameObject.transform.rotation);
handleGameDescriptorComponent.DisplayScore(100, collisionInfo.gameObject.transform);
handleGameDescriptorComponent.ScoreStaticEnemyTankHit(shooterID);
var staticTankComponent = (HandleStaticEnemyTank)collisionInfo.gameObject.GetComponent(typeof(HandleStaticEnemyTank));
staticTankComponent.HandleBulletHit(shooterID);
}
else {
if ((collisionInfo.tag == "bossSpiralEye") && ((shooterID == 1) || (shooterID == 2))) {
Instantiate(playerExplosion, collisionInfo.gameObject.transform.position, collisionInfo.gameObject.transform.rotation);
handleGameDescriptorComponent.DisplayScore(500, collisionInfo.gameObject.transform);
handleGameDescriptorComponent.ScoreSpiralEyeHit(shooterID);
var spiralEyeComponent = (HandleBossSpiralEyes)collisionInfo.gameObject.GetComponent(typeof(HandleBossSpiralEyes));
spiralEyeComponent.HandleBulletHit(shooterID);
} else {
Instantiate(barrierExplosion, transform.position, transform.rotation);
handleGameDescriptorComponent.HandleShotBarrierHit();
}
}
}
}
}
}
}
// Runs after every branch except the bullet or rocket early return.
if (gameObject.tag == "ufoBomb") {
handleGameDescriptorComponent.HandleUfoBombDestroyed(gameObject);
}
}
}
public virtual void SetShooterID(int pID){
shooterID = pID;
}
public virtual int GetShooterID(){
return shooterID;
}
public virtual void Main() { }
}
