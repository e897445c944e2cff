/*
 * Drives one player's tank. FixedUpdate turns the move and rotate axes into rigidbody force and
 * torque. Update rotates the turret, fires shots with a cooldown, and moves each bullet by hand
 * with raycasts every frame. A shared HandleGameDescriptor, found by name in Start, gates the work
 * (active player, pause, frozen controls, warping) and receives pickups, hits and score events.
 * Blinking after a respawn or a hit reaches child components through a broadcast ShowBlink
 * message. The input command names stay unset until UpdateControllerInfo is called with joystick 1
 * or 2.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ControlPlayerTankPhysics : MonoBehaviour
{
public int playerID;
private GameObject gameDescriptor;
private HandleGameDescriptor handleGameDescriptorComponent;
public GameObject bulletGobj;
public GameObject tankBody;
public GameObject tankTurret;
public GameObject tankTurretTip;
public GameObject lowEnergySymbolAnchor;
public GameObject lowEnergySymbol;
public GameObject smartBombDropAnchor;
public GameObject smartBombGobj;
public GameObject cannonBombGobj;
/// <summary>
/// Auto-aim accepts a target only within this many degrees of the turret tip's forward direction,
/// measured on the horizontal plane, and within autoAimDistance world units.
/// </summary>
private float autoAimCone = 17.5f;
private float autoAimDistance = 10.0f;
private bool autoAimFoundTarget;
private Vector3 autoAimTargetPos;
private Quaternion autoAimTargetQuat;
private float autoAimCurrMinAngle;
private GameObject autoAimTargetGobj;
private string playerFire2Cmd;
private string playerMoveCmd;
private string playerRotateCmd;
private string playerFireCmd;
private string playerRotateTurretCmd;
private string playerFireSBCmd;
private string playerFireCBCmd;
public AudioClip shotSoundEffect;
private float turnSpeed_ps = 90.0f;
private float moveSpeed_ps = 3.0f;
/// <summary>
/// Degrees per second at full turret axis input; at 60 fps that is 2.5 degrees per frame.
/// </summary>
private float turretTurnSpeed_ps = 150.0f;
private float lastFire;
/// <summary>
/// Minimum seconds between shots, compared against Time.time in Update.
/// </summary>
private float pauseFire = 1.0f;
/// <summary>
/// Parallel arrays: bulletGameObjects[i] and bulletLifetimes[i] describe the same bullet, so every
/// push and RemoveAt must touch both to keep indices aligned.
/// </summary>
private UnityScript.Lang.Array bulletGameObjects = new UnityScript.Lang.Array();
private UnityScript.Lang.Array bulletLifetimes = new UnityScript.Lang.Array();
/// <summary>
/// Bullets older than this are destroyed, so range is roughly bulletSpeed times this value, e.g.
/// 7.5 × 0.6 = 4.5 units at zero shot power.
/// </summary>
private float bulletMaxLifetimeSecs = 0.6f;
private float bulletRangeFactor = 1.0f;
private float bulletSpeed;
/// <summary>
/// At or below this energy, FixedUpdate scales movement and turning by lowEnergySpeedModifier.
/// </summary>
public float lowEnergyBorder = 20.0f;
public float lowEnergySpeedModifier = 0.75f;
private bool isHit;
private float hitBlinkDuration = 0.25f;
private float hitBlinkCountdown;
private bool isSpawned;
private float spawnedBlinkDuration = 5.0f;
private float spawnedCountdown;
private float moveSpeedFactor = 1.0f;
private float turnSpeedFactor = 1.0f;
private float turretTurnSpeedFactor = 1.0f;
public virtual void Start(){
gameDescriptor = GameObject.Find("GameDescriptor");
handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
// Speed is computed only here, e.g. shot power factor 2 gives 7.5 + 2.22 = 9.72 units per second,
// so later changes to shot power don't reach this component.
bulletSpeed = 7.5f + handleGameDescriptorComponent.GetPlayerShotPowerFactor(playerID) * 1.11f;
}
public virtual void Update(){
// While the player is inactive or the game is paused, bullets are not advanced and stay where they
// are.
if (handleGameDescriptorComponent.CheckPlayerActive(playerID) == false) {
return;
}
if (handleGameDescriptorComponent.isGamePaused) {
return;
}
var deltaTime = Time.deltaTime;
// Bullets move before firing is handled, so a bullet created this frame first moves on the next
// frame.
HandleBullets(deltaTime);
// Spawn blinking takes priority, and the hit timer does not run while it is active.
if (isSpawned) {
spawnedCountdown -= deltaTime;
if (spawnedCountdown >= 0) {
DoSpawnBlinking();
} else {
StopSpawnBlinking();
// Ends with ShowBlink false so the last toggle from DoSpawnBlinking doesn't persist.
SetBlinkState(false);
}
} else {
if (isHit) {
hitBlinkCountdown -= deltaTime;
if (hitBlinkCountdown < 0) {
StopHitBlinking();
SetBlinkState(false);
}
}
}
if (!handleGameDescriptorComponent.freezeControls && !handleGameDescriptorComponent.isWarping) {
var inputAim = cInput.GetAxis(playerRotateTurretCmd);
inputAim *= turretTurnSpeedFactor;
var turretTurnNow = inputAim * turretTurnSpeed_ps * deltaTime;
tankTurret.transform.Rotate(0, turretTurnNow, 0);
// With pauseFire 1.0 at most one shot per second; the fire buttons aren't read during the
// cooldown.
if ((lastFire + pauseFire) < Time.time) {
var pressedFire = cInput.GetButton(playerFireCmd);
if (pressedFire == false) {
pressedFire = cInput.GetButton(playerFire2Cmd);
}
if (pressedFire) {
Quaternion bulletRotation;
bulletRotation = Quaternion.identity;
if (handleGameDescriptorComponent.GetGlobalSfxSetting()) {
audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
audio.PlayOneShot(shotSoundEffect);
}
// Auto-aim only changes the bullet's heading toward the chosen target; the turret itself is not
// rotated.
FindNearestEnemyTarget();
if (autoAimFoundTarget) {
bulletRotation = autoAimTargetQuat;
} else {
bulletRotation = tankTurretTip.transform.rotation;
}
// The lifetime entry and the bullet entry are pushed together so the two arrays stay
// index-aligned.
bulletLifetimes.push(0f);
GameObject newBullet;
newBullet = (GameObject)Instantiate(bulletGobj, tankTurretTip.transform.position, bulletRotation);
HandleBulletCollision bulletCollisionComponent;
bulletCollisionComponent = (HandleBulletCollision)newBullet.GetComponent(typeof(HandleBulletCollision));
// The shooter ID lets HandleBulletCollision credit the score and decide whether enemy tanks take
// damage.
bulletCollisionComponent.SetShooterID(playerID);
bulletGameObjects.push(newBullet);
lastFire = Time.time;
}
}
}
if (lowEnergySymbolAnchor && lowEnergySymbol) {
// Energy is rounded up, e.g. 19.2 becomes 20.
var energyLevelNow = (int)Mathf.Ceil(handleGameDescriptorComponent.GetPlayerEnergyLevel(playerID));
if (energyLevelNow > 20) {
lowEnergySymbol.renderer.enabled = false;
} else {
// At 20 or below the symbol shows only when the level mod 3 is 2 (20, 17, 14...), so it flashes as
// energy drains.
var modThree = energyLevelNow % 3;
if (modThree == 2) {
// Resets the anchor to world identity rotation so the symbol stays upright whatever the tank's
// heading.
lowEnergySymbolAnchor.transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
lowEnergySymbol.renderer.enabled = true;
} else {
lowEnergySymbol.renderer.enabled = false;
}
}
}
}
public virtual void FixedUpdate(){
if (handleGameDescriptorComponent.CheckPlayerActive(playerID) == false) {
return;
}
if (!handleGameDescriptorComponent.freezeControls && !handleGameDescriptorComponent.isWarping) {
var inputAngle = cInput.GetAxis(playerRotateCmd);
var inputSpeed = cInput.GetAxis(playerMoveCmd);
inputAngle *= turnSpeedFactor;
inputSpeed *= moveSpeedFactor;
var energyLevelNow = handleGameDescriptorComponent.GetPlayerEnergyLevel(playerID);
// E.g. with modifier 0.75, full forward input 1.0 becomes a force of 0.75.
if (energyLevelNow <= lowEnergyBorder) {
inputAngle *= lowEnergySpeedModifier;
inputSpeed *= lowEnergySpeedModifier;
}
// Force and torque are in the tank's local axes; the resulting speed depends on the rigidbody's
// mass and drag.
rigidbody.AddRelativeForce(Vector3.forward * inputSpeed);
rigidbody.AddRelativeTorque(Vector3.up * inputAngle);
}
}
/// <summary>
/// The move and turn factors scale input in FixedUpdate; the turret factor scales it in Update.
/// </summary>
public virtual void SetSpeedFactors(float moveFactor, float turnFactor, float turretTurnFactor){
moveSpeedFactor = moveFactor;
turnSpeedFactor = turnFactor;
turretTurnSpeedFactor = turretTurnFactor;
}
public virtual void SetBulletRangeFactor(float rangeFactor){
bulletRangeFactor = rangeFactor;
// Always based on 0.6, so repeated calls don't compound; e.g. 1.5 gives 0.9 seconds.
bulletMaxLifetimeSecs = 0.6f * bulletRangeFactor;
}
public virtual void SetBlinkState(bool flag){
// BroadcastMessage calls ShowBlink on components of this object and all its children.
gameObject.BroadcastMessage("ShowBlink", flag);
}
/// <summary>
/// Clears hit blinking so the two timers never run together; while isSpawned, the Handle*Hit
/// methods ignore damage.
/// </summary>
public virtual void StartSpawnBlinking(){
isSpawned = true;
isHit = false;
spawnedCountdown = spawnedBlinkDuration;
}
public virtual void DoSpawnBlinking(){
var timeNow = Time.timeSinceLevelLoad;
// Toggles every tenth of a second by the parity of round(t×10), e.g. t = 1.24 gives 12 (even,
// false) and t = 1.26 gives 13 (odd, true).
var timeNowTensCounter = (int)Mathf.Round(timeNow * 10);
var timeNowTensCounterModTwo = timeNowTensCounter & 1;
if (timeNowTensCounterModTwo == 0) {
gameObject.BroadcastMessage("ShowBlink", false);
} else {
gameObject.BroadcastMessage("ShowBlink", true);
}
}
public virtual void StopSpawnBlinking(){
isSpawned = false;
}
/// <summary>
/// Unlike spawn blinking this doesn't toggle: blink is held on for hitBlinkDuration until Update
/// clears it.
/// </summary>
public virtual void StartHitBlinking(){
isHit = true;
hitBlinkCountdown = hitBlinkDuration;
SetBlinkState(true);
}
public virtual void StopHitBlinking(){
isHit = false;
}
/// <summary>
/// Scans five tag groups for the candidate with the smallest horizontal angle within the cone and
/// distance. Starting the minimum at twice the cone lets the first in-cone candidate win, and later
/// ones need a strictly smaller angle, so ties keep the earlier tag group. Distance is measured in
/// 3D, while the angle ignores height.
/// </summary>
public virtual void FindNearestEnemyTarget(){
GameObject[] potentialTargetsArray = null;
float currentDistance;
Vector3 foundDelta;
float currentAngle;
autoAimFoundTarget = false;
autoAimTargetPos = new Vector3(0, 0, 0);
autoAimCurrMinAngle = (2 * autoAimCone);
potentialTargetsArray = GameObject.FindGameObjectsWithTag("enemyTank");
foreach (GameObject potentialTarget in potentialTargetsArray) {
currentDistance = Vector3.Distance(tankTurretTip.transform.position, potentialTarget.transform.position);
if (currentDistance <= autoAimDistance){
foundDelta = (potentialTarget.transform.position - tankTurretTip.transform.position);
// Zeroing y keeps height differences out of the angle and makes the aimed bullet fly level.
foundDelta.y = 0;
currentAngle = Vector3.Angle(foundDelta, tankTurretTip.transform.forward);
if ((currentAngle <= autoAimCone) && (currentAngle < autoAimCurrMinAngle)) {
autoAimCurrMinAngle = currentAngle;
autoAimFoundTarget = true;
autoAimTargetQuat = Quaternion.LookRotation(foundDelta);
autoAimTargetPos = potentialTarget.transform.position;
autoAimTargetGobj = potentialTarget;
}
}
}
potentialTargetsArray = GameObject.FindGameObjectsWithTag("enemyMissileTurretRotate");
foreach (GameObject potentialTarget in potentialTargetsArray) {
currentDistance = Vector3.Distance(tankTurretTip.transform.position, potentialTarget.transform.position);
if (currentDistance <= autoAimDistance){
foundDelta = (potentialTarget.transform.position - tankTurretTip.transform.position);
foundDelta.y = 0;
currentAngle = Vector3.Angle(foundDelta, tankTurretTip.transform.forward);
if ((currentAngle <= autoAimCone) && (currentAngle < autoAimCurrMinAngle)) {
autoAimCurrMinAngle = currentAngle;
autoAimFoundTarget = true;
autoAimTargetQuat = Quaternion.LookRotation(foundDelta);
autoAimTargetPos = potentialTarget.transform.position;
autoAimTargetGobj = potentialTarget;
}
}
}
potentialTargetsArray = GameObject.FindGameObjectsWithTag("staticEnemyTank");
foreach (GameObject potentialTarget in potentialTargetsArray) {
currentDistance = Vector3.Distance(tankTurretTip.transform.position, potentialTarget.transform.position);
if (currentDistance <= autoAimDistance){
foundDelta = (potentialTarget.transform.position - tankTurretTip.transform.position);
foundDelta.y = 0;
currentAngle = Vector3.Angle(foundDelta, tankTurretTip.transform.forward);
if ((currentAngle <= autoAimCone) && (currentAngle < autoAimCurrMinAngle)) {
autoAimCurrMinAngle = currentAngle;
autoAimFoundTarget = true;
autoAimTargetQuat = Quaternion.LookRotation(foundDelta);
autoAimTargetPos = potentialTarget.transform.position;
autoAimTargetGobj = potentialTarget;
}
}
}
potentialTargetsArray = GameObject.FindGameObjectsWithTag("enemyTurretRotate");
foreach (GameObject potentialTarget in potentialTargetsArray) {
currentDistance = Vector3.Distance(tankTurretTip.transform.position, potentialTarget.transform.position);
if (currentDistance <= autoAimDistance){
foundDelta = (potentialTarget.transform.position - tankTurretTip.transform.position);
foundDelta.y = 0;
currentAngle = Vector3.Angle(foundDelta, tankTurretTip.transform.forward);
if ((currentAngle <= autoAimCone) && (currentAngle < autoAimCurrMinAngle)) {
autoAimCurrMinAngle = currentAngle;
autoAimFoundTarget = true;
autoAimTargetQuat = Quaternion.LookRotation(foundDelta);
autoAimTargetPos = potentialTarget.transform.position;
autoAimTargetGobj = potentialTarget;
}
}
}
potentialTargetsArray = GameObject.FindGameObjectsWithTag("bossSpiralEye");
foreach (GameObject potentialTarget in potentialTargetsArray) {
// Hidden spiral eyes are skipped so auto-aim never picks an invisible target.
if (potentialTarget.renderer.enabled == false) {
continue;
}
currentDistance = Vector3.Distance(tankTurretTip.transform.position, potentialTarget.transform.position);
if (currentDistance <= autoAimDistance){
foundDelta = (potentialTarget.transform.position - tankTurretTip.transform.position);
foundDelta.y = 0;
currentAngle = Vector3.Angle(foundDelta, tankTurretTip.transform.forward);
if ((currentAngle <= autoAimCone) && (currentAngle < autoAimCurrMinAngle)) {
autoAimCurrMinAngle = currentAngle;
autoAimFoundTarget = true;
autoAimTargetQuat = Quaternion.LookRotation(foundDelta);
autoAimTargetPos = potentialTarget.transform.position;
autoAimTargetGobj = potentialTarget;
}
}
}
}
/// <summary>
/// Dispatches on the trigger's tag. Most pickups are reported to the descriptor and then destroyed;
/// hint objects and the level end are left in place, so they can fire again.
/// </summary>
public virtual void OnTriggerEnter(Collider collisionInfo){
string targetTag;
targetTag = collisionInfo.gameObject.tag;
if (targetTag == "pickup_star") {
handleGameDescriptorComponent.HandleStarPickup(playerID);
Destroy(collisionInfo.gameObject);
} else {
if (targetTag == "pickup_battery") {
handleGameDescriptorComponent.HandleBatteryPickup(playerID);
Destroy(collisionInfo.gameObject);
} else {
if (targetTag == "pickup_1up") {
handleGameDescriptorComponent.Handle1Up(playerID);
Destroy(collisionInfo.gameObject);
} else {
if (targetTag == "barrier") {
return;
}
else {
if (targetTag == "blueLevelEndKey") {
handleGameDescriptorComponent.HandleBlueKeyPickup();
Destroy(collisionInfo.gameObject);
}
else {
if (targetTag == "blue_level_end") {
// The coroutine runs on the descriptor, so its lifetime is tied to that component and not to this
// one.
handleGameDescriptorComponent.StartCoroutine(handleGameDescriptorComponent.CheckBlueLevelEnd());
}
else {
if (targetTag == "ufoLauncherSwitch") {
handleGameDescriptorComponent.LaunchUfo(collisionInfo.gameObject.transform);
Destroy(collisionInfo.gameObject);
}
else {
if (targetTag == "pickup_datapod") {
handleGameDescriptorComponent.HandleDataPodPickup(playerID);
Destroy(collisionInfo.gameObject);
}
else {
if (targetTag == "hint") {
HandleQuestionMark hintMarkComponent;
hintMarkComponent = (HandleQuestionMark)collisionInfo.gameObject.GetComponent(typeof(HandleQuestionMark));
hintMarkComponent.ActivateHint(playerID);
}
}
}
}
}
}
}
}
}
}
/// <summary>
/// Iterates backwards so RemoveAt never shifts entries that are still to be visited.
/// </summary>
public virtual void HandleBullets(float deltaTime){
if (bulletGameObjects.length >= 1) {
for (int index = bulletGameObjects.length - 1; index >= 0; index--) {
GameObject indexedBullet;
indexedBullet = bulletGameObjects[index] as GameObject;
// Unity's == null is also true for destroyed objects, so bullets destroyed elsewhere are dropped
// here.
if (indexedBullet == null) {
bulletGameObjects.RemoveAt(index);
bulletLifetimes.RemoveAt(index);
continue;
}
RaycastHit bulletCollided = default(RaycastHit);
// Looks ahead by this frame's travel plus a 0.1 margin, e.g. 7.5 × 1/60 + 0.1 = 0.225 units, so a
// collider is caught before the bullet passes it.
if (Physics.Raycast(indexedBullet.transform.position, indexedBullet.transform.forward, out bulletCollided, ((bulletSpeed * deltaTime) + 0.1f))) {
HandleBulletCollision bulletCollisionComponent;
bulletCollisionComponent = (HandleBulletCollision)indexedBullet.GetComponent(typeof(HandleBulletCollision));
bulletCollisionComponent.HandleCollisionContact(bulletCollided.collider);
Destroy(indexedBullet);
bulletGameObjects.RemoveAt(index);
bulletLifetimes.RemoveAt(index);
continue;
}
// The bullet moves only when no hit lies along its path.
indexedBullet.transform.position = (indexedBullet.transform.position + (indexedBullet.transform.forward * bulletSpeed * deltaTime));
var currentLifetime = (float)bulletLifetimes[index];
currentLifetime += deltaTime;
bulletLifetimes[index] = currentLifetime;
if (currentLifetime > bulletMaxLifetimeSecs) {
Destroy(indexedBullet);
bulletGameObjects.RemoveAt(index);
bulletLifetimes.RemoveAt(index);
}
}
}
}
public virtual void ShowGameObject(bool flag){
tankBody.active = flag;
tankTurret.active = flag;
tankTurretTip.active = flag;
}
/// <summary>
/// Hits are ignored during spawn blinking; each hit restarts the hit blink.
/// </summary>
public virtual void HandleBulletHit(){
if (isSpawned == false) {
StartHitBlinking();
handleGameDescriptorComponent.HandleShotPlayerHit(playerID);
}
}
public virtual void HandleMineHit(){
if (isSpawned == false) {
StartHitBlinking();
handleGameDescriptorComponent.HandleMinePlayerHit(playerID);
}
}
public virtual void HandleTeslaHit(){
if (isSpawned == false) {
StartHitBlinking();
handleGameDescriptorComponent.HandleTeslaComplexDamage(playerID);
}
}
/// <summary>
/// Any value other than 1 or 2 leaves the previous command names unchanged.
/// </summary>
public virtual void UpdateControllerInfo(int useJoystickNr){
if (useJoystickNr == 1) {
playerFire2Cmd = "P1_Fire";
playerMoveCmd = "P1_Move";
playerRotateCmd = "P1_Rotate";
playerFireCmd = "P1_TurretFire";
playerRotateTurretCmd = "P1_TurretRotate";
playerFireSBCmd = "P1_FireSmartBomb";
playerFireCBCmd = "P1_FireCannonBomb";
} else {
if (useJoystickNr == 2) {
playerFire2Cmd = "P2_Fire";
playerMoveCmd = "P2_Move";
playerRotateCmd = "P2_Rotate";
playerFireCmd = "P2_TurretFire";
playerRotateTurretCmd = "P2_TurretRotate";
playerFireSBCmd = "P2_FireSmartBomb";
playerFireCBCmd = "P2_FireCannonBomb";
}
}
}
public virtual Transform GetTurretTip(){
return tankTurretTip.transform;
}
public virtual Vector3 GetBurstLaunchPosition(){
return lowEnergySymbolAnchor.transform.position;
}
public virtual void Main() { }
}
