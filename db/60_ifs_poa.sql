-- IFS trading entities (management/frmAddEditIFS_TradingEntities.aspx) and CDSL POA details
-- (management/frmCdslPoaDetails.aspx): their tables, procedures and seed rows.
create table Master_IFSTradingEntity (IFSEntity_ID serial primary key, IFSEntity_Company varchar(10), IFSEntity_Segment int,
    IFSEntity_IFSCode varchar(20), IFSEntity_SourceCompany varchar(10), IFSEntity_SourceSegment int, IFSEntity_CustomerID varchar(20),
    IFSEntity_DateFrom timestamp, IFSEntity_DateTo timestamp, IFSEntity_CreateUser int, IFSEntity_CreateDateTime timestamp,
    IFSEntity_ModifyUser int, IFSEntity_ModifyDateTime timestamp);

-- Action IFSTEInsert adds an entity, IFSTEEdit changes entity IFSENTITY_ID; both answer its ID.
create function PRC_IFSTEINSERTUPDATEFETCHDELETE(Action varchar, IFSENTITY_ID int default null, IFSENTITY_COMPANY varchar default null,
    IFSENTITY_SEGMENT int default null, IFSENTITY_IFSCODE varchar default null, IFSENTITY_SOURCECOMPANY varchar default null,
    IFSENTITY_SOURCESEGMENT int default null, IFSENTITY_CUSTOMERID varchar default null, IFSENTITY_DATEFROM timestamp default null,
    IFSENTITY_DATETO timestamp default null, UserId int default null) returns table("IFSENTITY_ID" int) language plpgsql as $$
#variable_conflict use_column
begin
    if Action = 'IFSTEInsert' then
        return query insert into Master_IFSTradingEntity (IFSEntity_Company, IFSEntity_Segment, IFSEntity_IFSCode, IFSEntity_SourceCompany,
            IFSEntity_SourceSegment, IFSEntity_CustomerID, IFSEntity_DateFrom, IFSEntity_DateTo, IFSEntity_CreateUser, IFSEntity_CreateDateTime)
        values ($3, $4, $5, $6, $7, $8, $9, $10, $11, now()) returning IFSEntity_ID;
    elsif Action = 'IFSTEEdit' then
        return query update Master_IFSTradingEntity set IFSEntity_Company = $3, IFSEntity_Segment = $4, IFSEntity_IFSCode = $5,
            IFSEntity_SourceCompany = $6, IFSEntity_SourceSegment = $7, IFSEntity_CustomerID = $8, IFSEntity_DateFrom = $9,
            IFSEntity_DateTo = $10, IFSEntity_ModifyUser = $11, IFSEntity_ModifyDateTime = now()
        where IFSEntity_ID = $2 returning IFSEntity_ID;
    else
        raise exception 'PRC_IFSTEINSERTUPDATEFETCHDELETE: action % is not handled', Action;
    end if;
end $$;

-- One entity as the edit form shows it: source company and segment by the names of its lists, the
-- trader as the type-ahead list names him.
create function PRC_TRADINGDETAILSFETCH(IFSENTITY_ID varchar) returns table("Company" text, "Segment" text, "Trader" text,
    "TradeId" text, "CompanyId" text, "DateFrom" timestamp, "DateTo" timestamp) language plpgsql as $$
begin
    return query
    select trim(c.cmp_Name)::text, (x.exh_shortName || '-' || ce.exch_segmentId)::text,
        (trim(coalesce(t.cnt_firstName, '')) || ' ' || trim(coalesce(t.cnt_lastName, '')) || ' [' || trim(coalesce(t.cnt_UCC, '')) || ']')::text,
        e.IFSEntity_CustomerID::text, e.IFSEntity_SourceCompany::text, e.IFSEntity_DateFrom, e.IFSEntity_DateTo
    from Master_IFSTradingEntity e
    left join tbl_master_company c on c.cmp_internalid = e.IFSEntity_SourceCompany
    left join tbl_master_companyExchange ce on ce.exch_internalId = e.IFSEntity_SourceSegment
    left join tbl_master_exchange x on x.exh_cntId = ce.exch_exchId
    left join tbl_master_contact t on t.cnt_internalId = e.IFSEntity_CustomerID
    where e.IFSEntity_ID::text = trim($1);
end $$;

-- Powers of attorney registered with a depository (DP: CDSL or NSDL) for a holder (by name).
create table Master_POA (POA_ID serial primary key, POA_DP varchar(4), POA_HolderName varchar(100), POA_BenAccountNumber varchar(16),
    POA_MasterID varchar(16), POA_Name varchar(100), POA_Purpose varchar(50), POA_EffectiveFrom timestamp, POA_EffectiveTo timestamp,
    POA_Status varchar(10));

create function POAFetchDetail(PoaName varchar, DP varchar) returns table("POAMasterID" text, "POAName" text, "BenAccountNumber" text,
    "Purpose" text, "EffectiveFrom" text, "EffectiveTo" text, "Status" text) language plpgsql as $$
begin
    return query
    select p.POA_MasterID::text, p.POA_Name::text, p.POA_BenAccountNumber::text, p.POA_Purpose::text,
        to_char(p.POA_EffectiveFrom, 'DD Mon YYYY'), to_char(p.POA_EffectiveTo, 'DD Mon YYYY'), p.POA_Status::text
    from Master_POA p
    where upper(trim(p.POA_HolderName)) = upper(trim($1)) and upper(p.POA_DP) = upper(trim($2))
    order by p.POA_EffectiveFrom, p.POA_ID;
end $$;

-- Amit Shah (CDSL client 1) has two CDSL POAs; Bina Roy (client 2) has one with NSDL only.
insert into Master_POA (POA_DP, POA_HolderName, POA_BenAccountNumber, POA_MasterID, POA_Name, POA_Purpose, POA_EffectiveFrom, POA_EffectiveTo, POA_Status) values
    ('CDSL', 'Amit Shah', '1201090000000011', '2201090000000101', 'Demo Broking Ltd', 'Settlement', '2025-04-01', null, 'Active'),
    ('CDSL', 'Amit Shah', '1201090000000011', '2201090000000102', 'Demo Broking Ltd Margin', 'Margin Pledge', '2025-06-15', '2026-06-14', 'Closed'),
    ('NSDL', 'Bina Roy', 'IN30012345678901', 'IN300123POA0001', 'Demo Broking Ltd', 'Settlement', '2025-05-01', null, 'Active');
