/*
 * Base for converters: it exposes a RaiseProgress event that carries a message and a numeric
 * value, and subclasses report through NotifyProgress.
 */
using System;
using MeshReader;
using KmlLib;
using KmlLib.Node;
using SinsuiComposer.Utility;
using static FeatureLib.ColorReader;
using SinsuiComposer.Converter;

namespace SinsuiComposer.Converter
{
    /// <summary>
    /// コンバートの元になるクラスです。
    /// </summary>
	public class Converter
    {
        public delegate void RaiseProgressCallback(string msg, double val);
        public event RaiseProgressCallback RaiseProgress;

        protected void NotifyProgress(string msg,  double val){
            // With no subscriber the notification is dropped.
            if (RaiseProgress != null)
             	this.RaiseProgress(msg, val);
        }
    }
}
