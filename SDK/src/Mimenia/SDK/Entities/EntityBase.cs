/*
 * Runtime instance of a map entity. Create copies a prototype's serialized fields into a new
 * object of the same type, attaches one EntityComponentData per component definition, and
 * registers the entity with its EntityManager. Saving, loading, per-frame ticks and view creation
 * and removal are forwarded to those datas. The view can be made and dropped many times, and
 * position lives in a field while there is none. A destroyed flag blocks any later Start, view or
 * second Destroy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    // A copy of EntityData.behaviour kept by the player's EntityManager (Controller). Create: Init → Deserialize →
    // OnEntityCreate → Start; the view (ViewObjectCreate → IEntityView.Init → OnViewEnable) is made by its creator.
    // Plain buildings (houses, roads) use EntityBase itself as their behaviour.
    [RequireComponent(typeof(ComponentMapObject))]
    public class EntityBase : ScriptableObject
    {
        public static event Action<EntityBase> OnEntityCreate;
        public static event Action<EntityBase, bool> OnEntityDestroy; // true: the whole map is cleared
        public static event Action<EntityView, bool> OnEntityVisibility;

        public event Action<EntityView, bool> OnThisEntityVisibility;
        public event Action<bool> OnThisEntityDestroy;
        public event Action<EntityBase, EntityState> OnStateChangedEvent;

        private readonly List<EntityComponentData> datas = new List<EntityComponentData>();
        private EntityState state;
        private Vector3 position;
        private bool destroyed;

        public EntityData EntityData { get; private set; }
        public EntityData PrototypeData { get; private set; }
        protected virtual EntityData ViewData => EntityData;
        public EntityManager Controller { get; private set; }
        public Player Player => Controller.Player;
        public ushort ID { get; private set; }
        public JsonObject JSONData { get; set; }
        public bool IsTemporary { get; set; } // not saved
        public bool IsInitializing { get; private set; }

        public EntityView ViewObject { get; private set; }
        public GameObject ViewGameObject => ViewObject != null ? ViewObject.gameObject : null;
        public Transform ViewObjectTransform => ViewObject != null ? ViewObject.transform : null;
        public Vector3 ViewObjectWorldPosition => ViewObjectPosition;

        /// <summary>
        /// Reads the live transform while a view exists. The setter writes both the field and the
        /// transform, so the value outlasts the view.
        /// </summary>
        public Vector3 ViewObjectPosition
        {
            get { return ViewObject != null ? ViewObjectTransform.position : position; }
            set
            {
                position = value;
                if (ViewObject != null) ViewObjectTransform.position = value;
            }
        }

        public EntityState CurrentEntityState
        {
            get { return state; }
            // OnStateChanged may replace the requested state. The after-hook and the event both
            // get the stored state. The event fires even when the state is unchanged.
            set
            {
                state = OnStateChanged(value);
                OnAfterStateChanged(state);
                OnStateChangedEvent.Execute(this, state);
            }
        }

        public void StateChange(EntityState _state)
        {
            CurrentEntityState = _state;
        }

        public static EntityBase Create(EntityData _data, Vector3 _position, JsonObject _json, EntityManager _controller)
        {
            return Create(_data.behaviour, _data, _data, _position, _json, _controller);
        }

        /// <summary>
        /// _prototype gives the behaviour type and field values. _protoData is saved as "bid" when
        /// it differs from _data. A missing behaviour logs an error and returns null.
        /// </summary>
        internal static EntityBase Create(EntityBase _prototype, EntityData _protoData, EntityData _data, Vector3 _position,
            JsonObject _json, EntityManager _controller)
        {
            if (_prototype == null)
            {
                UnityEngine.Debug.LogError("No behaviour for entity " + _data.name);
                return null;
            }
            var entity = (EntityBase)CreateInstance(_prototype.GetType());
            // The JsonUtility round trip copies the prototype's serialized fields, such as a
            // subclass's inspector values, into the fresh instance rather than using the shared
            // asset.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(_prototype), entity);
            entity.name = _data.name;
            entity.EntityData = _data;
            entity.PrototypeData = _protoData;
            entity.Controller = _controller;
            entity.position = _position;
            // A null or unusable saved uid gets a fresh ID through TakeID.
            entity.ID = _controller.TakeID(_json);
            entity.IsInitializing = true;
            // Components are built before Init so GetData works there. Deserialize runs after
            // Init, so handlers a subclass wires in Init already exist when saved state is
            // applied.
            entity.BuildComponents();
            entity.Init();
            entity.Deserialize(_json ?? new JsonObject());
            _controller.Register(entity);
            OnEntityCreate.Execute(entity);
            // While the manager is loading, Start is held back; the manager calls Begin once every
            // entity exists.
            if (!_controller.IsLoading) entity.Begin();
            return entity;
        }

        internal void Begin()
        {
            // An entity destroyed before Begin never runs Start, yet it still leaves the
            // initializing state.
            if (!destroyed) Start();
            IsInitializing = false;
        }

        // The entry's and its category's definitions, plus a default one per [RequireComponent] type.
        private void BuildComponents()
        {
            // Definitions are taken in this order: entry, category, then defaults. A default for a
            // required type is added only when no definition is already an instance of it, so a
            // subclass definition covers its base's requirement.
            var defs = new List<ScriptableObject>(EntityData.Components);
            defs.AddRange(EntityConnections.CategoryComponentList(EntityData.Category));
            // Walks from the runtime type up to ScriptableObject with inherit false, reading each
            // level's attributes once. EntityBase's own ComponentMapObject requirement therefore
            // reaches every entity.
            for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                foreach (RequireComponent attribute in t.GetCustomAttributes(typeof(RequireComponent), false))
                    foreach (var type in attribute.m_Types)
                        if (typeof(EntityComponent).IsAssignableFrom(type) && !defs.Exists(type.IsInstanceOfType))
                            defs.Add(CreateInstance(type));
            var types = new HashSet<Type>();
            foreach (var d in defs)
            {
                var def = d as EntityComponent;
                // One data per exact component type, and the first definition in list order wins.
                // Definitions that are not EntityComponent are ignored.
                if (def != null && types.Add(def.GetType())) datas.Add(def.CreateData(this));
            }
        }

        /// <summary>
        /// Returns the first data in build order that is a T, or null.
        /// </summary>
        public T GetData<T>() where T : class
        {
            foreach (var d in datas)
                if (d is T) return d as T;
            return null;
        }

        public T GetViewComponent<T>() where T : Component => ViewObject != null ? ViewObject.GetComponent<T>() : null;

        public T GetViewComponentInChildren<T>() where T : Component => ViewObject != null ? ViewObject.GetComponentInChildren<T>() : null;

        protected virtual void Init()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void OnBuilt()
        {
            ViewObjectCreate();
        }

        internal void Tick()
        {
            for (var i = 0; i < datas.Count; i++) datas[i].Update();
        }

        protected virtual EntityState OnStateChanged(EntityState _newState) => _newState;

        protected virtual void OnAfterStateChanged(EntityState _newState)
        {
        }

        public virtual JsonObject Serialize()
        {
            var res = new JsonObject();
            res["eid"] = EntityData.id;
            // "bid" is written only when the prototype entry differs; EntityManager.Deserialize
            // uses it to pick the behaviour.
            if (PrototypeData != EntityData) res["bid"] = PrototypeData.id;
            res["uid"] = (int)ID;
            res["pos"] = ViewObjectPosition.SerializeXZ();
            // A NONE state writes no "es", so Deserialize leaves the state untouched.
            if (state != EntityState.NONE) res["es"] = (int)state;
            foreach (var d in datas) d.Serialize(res);
            return res;
        }

        public virtual void Deserialize(JsonObject _data)
        {
            JSONData = _data;
            var pos = _data.Get("pos", (JsonObject)null);
            if (pos != null) ViewObjectPosition = pos.DeserializeAsVector3();
            // Loading state goes through the setter, so both hooks and the event fire while
            // IsInitializing is still true.
            if (_data.ContainsKey("es")) CurrentEntityState = (EntityState)_data.Get("es", 0);
            foreach (var d in datas) d.Deserialize(_data);
        }

        protected virtual void OnViewEnable()
        {
        }

        protected virtual void OnViewDisable()
        {
        }

        protected virtual GameObject ViewObjectInstantiate(EntityData _entity)
        {
            return _entity.prefab != null ? UnityEngine.Object.Instantiate(_entity.prefab, Controller.transform) : null;
        }

        protected virtual void ViewObjectDestructor()
        {
            ViewObject.Entity = null;
            UnityEngine.Object.Destroy(ViewGameObject);
        }

        public void ViewObjectCreate(Vector3 _position)
        {
            ViewObjectPosition = _position;
            ViewObjectCreate();
        }

        public void ViewObjectCreate()
        {
            // No second view and none after Destroy. A null prefab leaves the entity without a
            // view.
            if (ViewObject != null || destroyed) return;
            var go = ViewObjectInstantiate(ViewData);
            if (go == null) return;
            go.transform.position = position;
            ViewObject = go.GetComponent<EntityView>() ?? go.AddComponent<EntityView>();
            ViewObject.Entity = this;
            go.SetActive(true);
            // Component datas get the view before IEntityView parts, inactive ones included, are
            // initialised and before OnViewEnable.
            foreach (var d in datas) d.OnViewCreate(ViewObject);
            foreach (var v in go.GetComponentsInChildren<IEntityView>(true)) v.Init(this, ViewData);
            OnViewEnable();
            OnThisEntityVisibility.Execute(ViewObject, true);
            // unless the entity's own handlers have hidden it again
            if (ViewObject != null) OnEntityVisibility.Execute(ViewObject, true);
        }

        public void ViewObjectDestroy()
        {
            if (ViewObject == null) return;
            // The position is copied back from the transform first, so a moved object keeps its
            // place after losing its view.
            position = ViewObjectTransform.position;
            HideView();
            ViewObjectDestructor();
            ViewObject = null;
        }

        private void HideView()
        {
            OnViewDisable();
            foreach (var d in datas) d.OnViewDestroy();
            OnThisEntityVisibility.Execute(ViewObject, false);
            OnEntityVisibility.Execute(ViewObject, false);
        }

        // _removeViewObject false: the view object stays in the scene, unbound
        public virtual void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            if (destroyed) return;
            destroyed = true;
            // With _removeViewObject false, the GameObject stays in the scene but goes through the
            // same hide hooks and is detached from this entity.
            if (_removeViewObject) ViewObjectDestroy();
            else if (ViewObject != null)
            {
                HideView();
                ViewObject.Entity = null;
                ViewObject = null;
            }
            Controller.Unregister(this);
            OnThisEntityDestroy.Execute(_isClearing);
            OnEntityDestroy.Execute(this, _isClearing);
            // Unregistering and both events happen before the ScriptableObject itself is
            // destroyed.
            UnityEngine.Object.Destroy(this);
        }
    }
}
