/*
 * Sets up the scene side of the sensor view. Init finds the AutomaticDrive object, destroys its
 * OtherCars child if there is one, and registers SuperSensorPresenter under that object. If
 * AutomaticDrive is not found, it logs an error and registers nothing. The other overrides only
 * pass through to the base manager.
 */
using System;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Managers;
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters
{
    public class SuperSensorManager : BasePresenterManager
    {
        private Transform _automaticDriveParent;

        protected override void Init()
        {
            base.Init();

            GameObject automaticDrive = GameObject.Find("AutomaticDrive");
            // GameObject.Find returns null when no active object has that name, which the check
            // below handles.
            _automaticDriveParent = automaticDrive != null ? automaticDrive.transform : null;

            if (_automaticDriveParent == null)
            {
                Debug.LogError("Rendering4DManager init parent is null ... ");
                return;
            }

            Transform otherCars = _automaticDriveParent.Find("OtherCars");
            if (otherCars != null)
            {
                // Removing this child happens before the presenter is added under the same parent.
                UnityEngine.Object.Destroy(otherCars.gameObject);
            }

            // Registered under the key from SuperSensorPresenterName.
            AddPresenter<SuperSensorPresenter>(SuperSensorPresenterName.SuperSensorPresenter, _automaticDriveParent);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
        }

        protected override void RemoveEvent()
        {
            base.RemoveEvent();
        }

        protected override void PreDispose()
        {
            base.PreDispose();
        }
    }
}
