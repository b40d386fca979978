using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Base of every map entity. An entity is a copy of the prototype asset named by its EntityData
    /// (EntityData.behaviour); it lives in the player's EntityManager (Controller), keeps its
    /// component data (GetData) and may show a view made from EntityData.prefab.
    /// Lifecycle: Create → Init → Deserialize → OnEntityCreate → Start; the view (ViewObjectCreate →
    /// IEntityView.Init → OnViewEnable) is made by the container after a load, by OnBuilt, or by
    /// whoever creates the entity.
    /// </summary>
    public abstract class EntityBase : ScriptableObject
    {
        public static event Action<EntityBase> OnEntityCreate;
        /// <summary>The flag is true when the whole map is being cleared (load, unload).</summary>
        public static event Action<EntityBase, bool> OnEntityDestroy;
        public static event Action<EntityView, bool> OnEntityVisibility;

        public event Action<EntityView, bool> OnThisEntityVisibility;
        public event Action<bool> OnThisEntityDestroy;
        public event Action<EntityBase, EntityState> OnStateChangedEvent;

        private readonly List<EntityComponentData> datas = new List<EntityComponentData>();
        private EntityState state;
        private Vector3 position;
        private bool destroyed;

        public EntityData EntityData { get; private set; }
        /// <summary>The database entry whose prototype this entity copies (differs for builders).</summary>
        public EntityData PrototypeData { get; private set; }
        /// <summary>The entry whose prefab makes the view.</summary>
        protected virtual EntityData ViewData { get { return EntityData; } }
        public EntityManager Controller { get; private set; }
        public Player Player { get { return Controller != null ? Controller.Player : null; } }
        public ushort ID { get; private set; }
        /// <summary>The data the entity was loaded from.</summary>
        public JsonObject JSONData { get; set; }
        /// <summary>Temporary entities are not saved.</summary>
        public bool IsTemporary { get; set; }
        public bool IsInitializing { get; private set; }

        public EntityView ViewObject { get; private set; }
        public GameObject ViewGameObject { get { return ViewObject != null ? ViewObject.gameObject : null; } }
        public Transform ViewObjectTransform { get { return ViewObject != null ? ViewObject.transform : null; } }

        public Vector3 ViewObjectPosition
        {
            get { return ViewObject != null ? ViewObjectTransform.position : position; }
            set
            {
                position = value;
                if (ViewObject != null) ViewObjectTransform.position = value;
            }
        }

        public Vector3 ViewObjectWorldPosition { get { return ViewObjectPosition; } }

        public EntityState CurrentEntityState
        {
            get { return state; }
            set
            {
                // Subclasses see the old state in OnStateChanged and may replace the new one.
                var newState = OnStateChanged(value);
                state = newState;
                OnAfterStateChanged(newState);
                OnStateChangedEvent.Execute(this, newState);
            }
        }

        public void StateChange(EntityState _state)
        {
            CurrentEntityState = _state;
        }

        public static EntityBase Create(EntityData _data, Vector3 _position, JsonObject _json, EntityManager _controller)
        {
            if (_data == null)
            {
                UnityEngine.Debug.LogError("EntityBase.Create: no entity data");
                return null;
            }
            return Create(_data.behaviour, _data, _data, _position, _json, _controller);
        }

        internal static EntityBase Create(EntityBase _prototype, EntityData _protoData, EntityData _data, Vector3 _position,
            JsonObject _json, EntityManager _controller)
        {
            if (_prototype == null || _controller == null)
            {
                UnityEngine.Debug.LogError("EntityBase.Create: no prototype or controller for " + (_data != null ? _data.name : "null"));
                return null;
            }
            // A fresh instance gets the prototype's serialized settings; runtime fields keep their
            // initial values.
            var entity = (EntityBase)CreateInstance(_prototype.GetType());
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(_prototype), entity);
            entity.name = _data.name;
            entity.EntityData = _data;
            entity.PrototypeData = _protoData;
            entity.Controller = _controller;
            entity.position = _position;
            entity.ID = _controller.TakeID(_json);
            entity.IsInitializing = true;
            entity.BuildComponents();
            entity.Init();
            entity.Deserialize(_json ?? new JsonObject());
            _controller.Register(entity);
            OnEntityCreate.Execute(entity);
            // While the container loads, it starts every entity once all exist.
            if (!_controller.IsLoading) entity.Begin();
            return entity;
        }

        internal void Begin()
        {
            if (destroyed) return;
            Start();
            IsInitializing = false;
        }

        private void BuildComponents()
        {
            var defs = new List<EntityComponent>();
            if (EntityData.Components != null)
                foreach (var c in EntityData.Components) AddDefinition(defs, c as EntityComponent);
            foreach (var c in EntityConnections.CategoryComponentList(EntityData.Category)) AddDefinition(defs, c as EntityComponent);
            // [RequireComponent(typeof(ComponentX))] on the entity class adds a default definition.
            for (var t = GetType(); t != null && t != typeof(EntityBase); t = t.BaseType)
            {
                foreach (var a in CustomAttributeData.GetCustomAttributes(t))
                {
                    if (a.AttributeType != typeof(RequireComponent)) continue;
                    foreach (var arg in a.ConstructorArguments)
                    {
                        var type = arg.Value as Type;
                        if (type == null || type.IsAbstract || !typeof(EntityComponent).IsAssignableFrom(type)) continue;
                        if (defs.Find(d => type.IsInstanceOfType(d)) == null) defs.Add((EntityComponent)CreateInstance(type));
                    }
                }
            }
            foreach (var d in defs)
            {
                var data = d.CreateData(this);
                if (data != null) datas.Add(data);
            }
        }

        private static void AddDefinition(List<EntityComponent> _defs, EntityComponent _def)
        {
            if (_def != null && _defs.Find(d => d.GetType() == _def.GetType()) == null) _defs.Add(_def);
        }

        /// <summary>Component data of the entity, or null.</summary>
        public T GetData<T>() where T : class
        {
            foreach (var d in datas)
            {
                var result = d as T;
                if (result != null) return result;
            }
            return null;
        }

        public T GetViewComponent<T>() where T : Component
        {
            return ViewObject != null ? ViewObject.GetComponent<T>() : null;
        }

        public T GetViewComponentInChildren<T>() where T : Component
        {
            return ViewObject != null ? ViewObject.GetComponentInChildren<T>() : null;
        }

        protected virtual void Init()
        {
        }

        public virtual void Start()
        {
        }

        /// <summary>Called when a builder finishes this entity: shows it.</summary>
        public virtual void OnBuilt()
        {
            ViewObjectCreate();
        }

        internal void Tick()
        {
            for (var i = 0; i < datas.Count; i++) datas[i].Update();
        }

        protected virtual EntityState OnStateChanged(EntityState _newState)
        {
            return _newState;
        }

        protected virtual void OnAfterStateChanged(EntityState _newState)
        {
        }

        public virtual JsonObject Serialize()
        {
            var res = new JsonObject();
            res["eid"] = EntityData.id;
            if (PrototypeData != null && PrototypeData != EntityData) res["bid"] = PrototypeData.id;
            res["uid"] = (int)ID;
            res["pos"] = ViewObjectPosition.SerializeXZ();
            if (state != EntityState.NONE) res["es"] = (int)state;
            foreach (var d in datas) d.Serialize(res);
            return res;
        }

        public virtual void Deserialize(JsonObject _data)
        {
            JSONData = _data;
            if (_data == null) return;
            var pos = _data.Get("pos", (JsonObject)null);
            if (pos != null) ViewObjectPosition = pos.DeserializeAsVector3();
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
            if (_entity == null || _entity.prefab == null) return null;
            return UnityEngine.Object.Instantiate(_entity.prefab, Controller.transform);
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
            if (ViewObject != null || destroyed || Controller == null) return;
            var go = ViewObjectInstantiate(ViewData);
            if (go == null) return;
            go.transform.position = position;
            var view = go.GetComponent<EntityView>();
            if (view == null) view = go.AddComponent<EntityView>();
            view.Entity = this;
            ViewObject = view;
            if (!go.activeSelf) go.SetActive(true);
            foreach (var d in datas) d.OnViewCreate(view);
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                var v = c as IEntityView;
                if (v != null) v.Init(this, ViewData);
            }
            OnViewEnable();
            OnThisEntityVisibility.Execute(view, true);
            OnEntityVisibility.Execute(view, true);
        }

        public void ViewObjectDestroy()
        {
            if (ViewObject == null)
            {
                ViewObject = null;
                return;
            }
            position = ViewObjectTransform.position;
            HideView();
            ViewObjectDestructor();
            ViewObject = null;
        }

        private void HideView()
        {
            var view = ViewObject;
            OnViewDisable();
            foreach (var d in datas) d.OnViewDestroy();
            OnThisEntityVisibility.Execute(view, false);
            OnEntityVisibility.Execute(view, false);
        }

        /// <summary>
        /// Removes the entity; with _removeViewObject false its view object stays in the scene
        /// (unbound) for whoever removes it later.
        /// </summary>
        public virtual void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            if (destroyed) return;
            destroyed = true;
            if (_removeViewObject)
            {
                ViewObjectDestroy();
            }
            else if (ViewObject != null)
            {
                var view = ViewObject;
                HideView();
                view.Entity = null;
                ViewObject = null;
            }
            foreach (var d in datas) d.OnDestroy();
            if (Controller != null) Controller.Unregister(this);
            OnThisEntityDestroy.Execute(_isClearing);
            OnEntityDestroy.Execute(this, _isClearing);
            UnityEngine.Object.Destroy(this);
        }
    }
}
