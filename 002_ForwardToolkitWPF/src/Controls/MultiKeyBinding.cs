/*
 * An input binding that fires one command for any of several keys pressed with one exact set of
 * modifiers. MultiKeyBinding holds the key list and modifiers and creates its gesture on demand.
 * MultiKeyGesture reads those back when WPF asks whether a key event matches, and on a match it
 * records the key in ActualKey.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;

namespace Forward.Toolkit.WPF.Controls
{
    /// <summary>
    /// Child elements written inside the binding in markup go into the Keys list.
    /// </summary>
    [ContentProperty( "Keys" )]
    public class MultiKeyBinding : InputBinding
    {
        private MultiKeyGesture _gesture;
        public readonly List<Key> _keys = new List<Key>( );
        public ModifierKeys _modifiers;


        public List<Key> Keys
        {
            get { return this._keys; }
        }

        public ModifierKeys Modifiers
        {
            get { return this._modifiers; }
            set { this._modifiers = value; }
        }

        public override InputGesture Gesture
        {
            // The gesture is created on first access and reused afterwards; the setter throws so
            // it can never be replaced.
            get { return this._gesture ?? (this._gesture = new MultiKeyGesture( this )); }
            set { throw new InvalidOperationException( ); }
        }

        /// <summary>
        /// Set by the gesture on each match, so the command can tell which listed key triggered it.
        /// </summary>
        public Key ActualKey { get; internal set; }
    }

    internal class MultiKeyGesture : InputGesture
    {
        private readonly MultiKeyBinding _parent;

        public MultiKeyGesture( MultiKeyBinding parent )
        {
            this._parent = parent;
        }

        public override bool Matches( object target, InputEventArgs e )
        {
            // Modifiers must be exactly equal: with Modifiers=Control, Ctrl+Shift+A does not
            // match.
            if ( e is KeyEventArgs && this._parent.Modifiers == Keyboard.Modifiers )
            {
                // An empty Keys list never matches.
                if ( this._parent.Keys.Contains( ( ( KeyEventArgs )e ).Key ) )
                {
                    this._parent.ActualKey = ( ( KeyEventArgs )e ).Key;
                    return true;
                }
            }

            return false;
        }
    }
}
