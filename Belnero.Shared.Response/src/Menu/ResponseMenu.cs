using Belnero.Shared.Response.Company;

namespace Belnero.Shared.Response.Menu;

public class ResponseMenu
{
    public long Id { get; set; }
    public long Order { get; set; }
    public bool Active { get; set; }
    public string? ActiveToString { get; set; }
    public string? Name { get; set; }
    public string? Path { get; set; }
    public string? Icon { get; set; }
    public long? ParentMenuId { get; set; }
    public long? ContextVersion { get; set; }
    public List<ResponseMenu> Children { get; set; } = [];
    public List<long> RoleIds { get; set; } = [];
}

public class ResponseUserMenuRole
{
    public long CompanyId { get; set; }
    public ResponseCompany? Company { get; set; }
    public long MenuId { get; set; }
    public ResponseMenu? Menu { get; set; }
}

public class ResponseUploadMenuIcon
{
    public string IconPath { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
    public long FileSize { get; set; }
    public string Message { get; set; } = string.Empty;
}
