-- FX rates (FXRateEntry) and FX conversion margin rates (FXCoversionMarginRateEntry), with their
-- procedures and seed rows. Loaded after 00_core.sql (Master_Currency: 1 INR, 2 USD, 3 EUR).
create table Trans_FXRate (FXRate_ID serial primary key, FXRate_Date date not null, FXRate_FromCurrency int not null,
    FXRate_ToCurrency int not null, FXRate_Rate numeric(20,8), FXRate_Type varchar(20), FXRate_Status varchar(20),
    FXRate_ExchangeSegmentID int, FXRate_CreateUser int, FXRate_CreateDateTime timestamp default now(),
    FXRate_ModifyUser int, FXRate_ModifyDateTime timestamp);
create table Trans_FxMargin (FxMargin_ID serial primary key, FxMargin_Date date not null, FxMargin_DateTo date,
    FxMargin_FromCurrency int not null, FxMargin_ToCurrency int not null, FxMargin_Rate numeric(20,8),
    FxMargin_CreateUser int, FxMargin_CreateDateTime timestamp default now(), FxMargin_ModifyUser int, FxMargin_ModifyDateTime timestamp);

-- FetchUpDel_FXRate: QueryType F lists the rates of the segment (MasterSegment) of one entry date
-- (Search_DateEntryType 0, Search_EntryDate yyyy-MM-dd) or of a period (Search_FromDate..Search_ToDate),
-- of all currencies (Search_CurrencyType All) or of one pair (Selected: currency IDs); QueryType D
-- deletes the segment's rate of Delete_RateDate for the pair Delete_FromCurrency/Delete_ToCurrency.
-- The search values come as text; only those that the search uses are read.
create function FetchUpDel_FXRate(QueryType varchar, Search_DateEntryType varchar, Search_EntryDate varchar,
    Search_FromDate varchar, Search_ToDate varchar, Search_CurrencyType varchar, Search_FromCurrency varchar,
    Search_ToCurrency varchar, Update_RateDate timestamp, Update_FromCurrency int, Update_ToCurrency int,
    Update_ModifyUser int, Update_ModifyDateTime timestamp, Update_Rate numeric, Delete_RateDate timestamp,
    Delete_FromCurrency int, Delete_ToCurrency int, Delete_DeleteUser int, Delete_DeleteDateTime timestamp,
    MasterSegment varchar)
returns table ("RateDate" varchar, "FromCurrency" varchar, "ToCurrency" varchar, "FxRate" numeric, "Type" varchar,
    "Status" varchar, "CreateUser" varchar, "FromCurrencyID" int, "ToCurrencyID" int)
language plpgsql as $$
declare
    d_from date;
    d_to date;
    c_from int := 0;
    c_to int := 0;
begin
    if QueryType = 'D' then
        delete from Trans_FXRate r where r.FXRate_Date = Delete_RateDate::date and r.FXRate_FromCurrency = Delete_FromCurrency
            and r.FXRate_ToCurrency = Delete_ToCurrency and r.FXRate_ExchangeSegmentID = MasterSegment::int;
        return;
    end if;
    if QueryType <> 'F' then
        return;
    end if;
    if Search_DateEntryType = '0' then
        d_from := Search_EntryDate::date;
        d_to := d_from;
    else
        d_from := Search_FromDate::date;
        d_to := Search_ToDate::date;
    end if;
    if Search_CurrencyType = 'Selected' then
        c_from := nullif(Search_FromCurrency, '')::int;
        c_to := nullif(Search_ToCurrency, '')::int;
    end if;
    return query
    select to_char(r.FXRate_Date, 'DD Mon YYYY')::varchar, f.Currency_AlphaCode::varchar, t.Currency_AlphaCode::varchar,
        r.FXRate_Rate, r.FXRate_Type, r.FXRate_Status, u.user_name, r.FXRate_FromCurrency, r.FXRate_ToCurrency
    from Trans_FXRate r
    join Master_Currency f on f.Currency_ID = r.FXRate_FromCurrency
    join Master_Currency t on t.Currency_ID = r.FXRate_ToCurrency
    left join tbl_master_user u on u.user_id = r.FXRate_CreateUser
    where r.FXRate_ExchangeSegmentID = MasterSegment::int and r.FXRate_Date between d_from and d_to
        and (Search_CurrencyType <> 'Selected' or (r.FXRate_FromCurrency = c_from and r.FXRate_ToCurrency = c_to))
    order by r.FXRate_Date desc, f.Currency_AlphaCode, t.Currency_AlphaCode;
end $$;

-- InsertFetchUpDel_FXCoversionMarginRate: Action Show lists every margin rate, the latest first.
create function InsertFetchUpDel_FXCoversionMarginRate(Action varchar, Insert_RateDate timestamp,
    Insert_FromCurrency int, Insert_ToCurrency int, Insert_CreateUser int, Insert_CreateDateTime timestamp,
    Insert_Rate numeric, Update_RateDate timestamp, Update_FromCurrency int, Update_ToCurrency int,
    Update_ModifyUser int, Update_ModifyDateTime timestamp, Update_Rate numeric, Delete_RateDate timestamp,
    Delete_FromCurrency int, Delete_ToCurrency int)
returns table ("RateDate" varchar, "RateTillDate" varchar, "FromCurrency" varchar, "ToCurrency" varchar,
    "FxMarginRate" numeric, "CreateUser" varchar, "FxMargin_ID" int, "FromCurrencyID" int, "ToCurrencyID" int,
    "ToDateChk" varchar, "change" varchar)
language plpgsql as $$
begin
    if Action <> 'Show' then
        return;
    end if;
    return query
    select to_char(m.FxMargin_Date, 'DD Mon YYYY')::varchar, coalesce(to_char(m.FxMargin_DateTo, 'DD Mon YYYY'), '')::varchar,
        f.Currency_AlphaCode::varchar, t.Currency_AlphaCode::varchar, m.FxMargin_Rate, u.user_name, m.FxMargin_ID,
        m.FxMargin_FromCurrency, m.FxMargin_ToCurrency, (case when m.FxMargin_DateTo is null then 'N' else 'Y' end)::varchar,
        'Change'::varchar
    from Trans_FxMargin m
    join Master_Currency f on f.Currency_ID = m.FxMargin_FromCurrency
    join Master_Currency t on t.Currency_ID = m.FxMargin_ToCurrency
    left join tbl_master_user u on u.user_id = m.FxMargin_CreateUser
    order by m.FxMargin_Date desc, m.FxMargin_ID;
end $$;

-- Seed: rates of segment 2 (the demo user's) on four dates; 2026-12-10 also holds USD/INR and
-- EUR/INR rates of segment 1, so deleting segment 2's rate of that date leaves a row.
insert into Trans_FXRate (FXRate_Date, FXRate_FromCurrency, FXRate_ToCurrency, FXRate_Rate, FXRate_Type, FXRate_Status,
    FXRate_ExchangeSegmentID, FXRate_CreateUser) values
    ('2026-12-10', 2, 1, 84.12500000, 'Manual', 'Active', 2, 1), ('2026-12-10', 3, 1, 88.40250000, 'Manual', 'Active', 2, 1),
    ('2026-12-10', 2, 3, 0.95160000, 'Manual', 'Active', 2, 1),
    ('2026-12-11', 2, 1, 84.20000000, 'Manual', 'Active', 2, 1), ('2026-12-11', 3, 1, 88.51000000, 'Manual', 'Active', 2, 1),
    ('2026-12-14', 2, 1, 84.31750000, 'Imported', 'Active', 2, 1), ('2026-12-14', 3, 1, 88.60000000, 'Imported', 'Active', 2, 1),
    ('2026-12-14', 2, 3, 0.95170000, 'Imported', 'Active', 2, 1),
    ('2026-12-15', 2, 1, 84.35000000, 'Manual', 'Active', 2, 1), ('2026-12-15', 3, 1, 88.72000000, 'Manual', 'Active', 2, 1),
    ('2026-12-15', 2, 3, 0.95080000, 'Manual', 'Active', 2, 1),
    ('2026-12-10', 2, 1, 84.11000000, 'Manual', 'Active', 1, 1), ('2026-12-10', 3, 1, 88.39000000, 'Manual', 'Active', 1, 1),
    ('2026-12-11', 2, 1, 84.19000000, 'Manual', 'Active', 1, 1);

insert into Trans_FxMargin (FxMargin_Date, FxMargin_DateTo, FxMargin_FromCurrency, FxMargin_ToCurrency, FxMargin_Rate,
    FxMargin_CreateUser) values
    ('2026-11-01', '2026-11-30', 2, 1, 0.25000000, 1), ('2026-11-01', '2026-11-30', 3, 1, 0.30000000, 1),
    ('2026-12-01', null, 2, 1, 0.27500000, 1), ('2026-12-01', null, 3, 1, 0.32000000, 1),
    ('2026-12-01', null, 2, 3, 0.05000000, 1), ('2026-12-05', null, 3, 2, 0.04500000, 1);
