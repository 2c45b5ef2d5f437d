using System.Collections.Generic;
using SMCoreContracts;

namespace SnapManager.PSModule
{
    /// <summary>
    /// The operations granted on one object type by a role permission ("backup:create,read").
    /// </summary>
    public class OperationCRUD
    {
        public bool Create { get; set; }
        public bool Read { get; set; }
        public bool Update { get; set; }
        public bool Delete { get; set; }
        public bool Allow { get; set; }
    }

    /// <summary>
    /// Turns granted operations into role attributes: one per operation, named after the object
    /// type, its code the permission's name (SmOperationObjectPermission).
    /// </summary>
    public static class SmRBacHelper
    {
        public static List<SmRoleAttribute> GetRoleAttributes(OperationCRUD crud, string objectName)
        {
            var attributes = new List<SmRoleAttribute>();
            if (crud.Create) attributes.Add(Attribute(objectName, SmOperationObjectPermission.create));
            if (crud.Read) attributes.Add(Attribute(objectName, SmOperationObjectPermission.read));
            if (crud.Update) attributes.Add(Attribute(objectName, SmOperationObjectPermission.update));
            if (crud.Delete) attributes.Add(Attribute(objectName, SmOperationObjectPermission.delete));
            if (crud.Allow) attributes.Add(Attribute(objectName, SmOperationObjectPermission.allow));
            return attributes;
        }

        private static SmRoleAttribute Attribute(string objectName, SmOperationObjectPermission permission)
        {
            return new SmRoleAttribute { Name = objectName, AttribCode = permission.ToString() };
        }
    }
}
