/*
 * Turns a Menu entity tree into a ResponseMenu tree. ApplyToMenu assigns the scalar fields and
 * then calls itself for every non-null entry of Children, so the whole subtree below the given
 * menu is mapped depth first. MapToResponseMenu only allocates the root and delegates to it. The
 * recursion keeps no visited set, so the source Children graph must be acyclic and finite.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Belnero.Backend.GeneratedMappings
{
    /// <summary>
    /// Generated mapping extensions for Belnero.Backend.Domain.Entities.Menu -> Belnero.Shared.Response.Menu.ResponseMenu.
    /// </summary>
    public static class MenuToResponseMenuMappingExtensions_E2D16EAD
    {
        /// <summary>
        /// Applies values from the source instance to the target instance.
        /// </summary>
        public static void ApplyToMenu(this global::Belnero.Shared.Response.Menu.ResponseMenu target, global::Belnero.Backend.Domain.Entities.Menu source)
        {
            if (target == null)
            {
                throw new global::System.ArgumentNullException(nameof(target));
            }

            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            // ParentMenuId is assigned as a plain value. Nesting in the result comes only from the
            // Children walk below, not from this id.
            target.Id = source.Id;
            target.Order = source.Order;
            target.Active = source.Active;
            target.Name = source.Name;
            target.Path = source.Path;
            target.Icon = source.Icon;
            target.ParentMenuId = source.ParentMenuId;
            target.ContextVersion = source.ContextVersion;
            // A null Children leaves target.Children untouched. A non-null one replaces it with a
            // fresh list, so existing response children are never reused or merged.
            if (source.Children != null)
            {
                var items = new global::System.Collections.Generic.List<global::Belnero.Shared.Response.Menu.ResponseMenu>();
                foreach (var item in source.Children)
                {
                    // Null entries are dropped, so the result can be shorter than the source:
                    // children [A, null, B] become the two-item list [A', B'] in the same order.
                    if (item != null)
                    {
                        var mapped = new global::Belnero.Shared.Response.Menu.ResponseMenu();
                        ApplyToMenu(mapped, item);
                        items.Add(mapped);
                    }
                }

                target.Children = items;
            }
        }

        /// <summary>
        /// Creates a new Belnero.Shared.Response.Menu.ResponseMenu from the source instance.
        /// </summary>
        public static global::Belnero.Shared.Response.Menu.ResponseMenu MapToResponseMenu(this global::Belnero.Backend.Domain.Entities.Menu source)
        {
            if (source == null)
            {
                throw new global::System.ArgumentNullException(nameof(source));
            }

            var target = new global::Belnero.Shared.Response.Menu.ResponseMenu();
            ApplyToMenu(target, source);
            return target;
        }
    }
}
