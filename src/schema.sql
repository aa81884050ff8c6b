-- Tables the library's own SQL names: [log] (SqlDBOperator.AddToDBLog) and d_infotype (GetInfoTypeName).
create table [log] (
	[SQL] nvarchar(4000),
	[ErrMsg] nvarchar(4000),
	[ErrType] nvarchar(50),
	[Page] nvarchar(200)
);

create table d_infotype (
	infotype nvarchar(20) not null primary key,
	typename nvarchar(100)
);
